/*
 * Hides its GameObject on the first Update, then disables itself so it acts once.
 */
using UnityEngine;

public class CharacterUnActiveOnStart : MonoBehaviour
{
		bool Started; 
		
		void Update ()
		{
				if (Started) {
						this.enabled = false;
						return;			
				}
				
				gameObject.SetActive(false);
				Started = true;
				this.enabled = false;

		}
}
