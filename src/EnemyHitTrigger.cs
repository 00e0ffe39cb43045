/*
 * Keeps up to six characters touching a Player-tagged trigger in three parallel arrays (object,
 * CharacterStatus name, tag), filled from slot 0 with hits as the count. Friends and enemies are
 * stored together until an enemy arrives while FriendTarget is set; then every non-enemy entry is
 * dropped. Each exit removes the matching entry and shifts the later ones down.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class EnemyHitTrigger : MonoBehaviour
{
	public bool Enter;
	public int hits;
	public bool FriendTarget;
	public GameObject[] Enemy=new GameObject[6];
	public string[] EnemyName=new string[]{string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty };
	public string[] EnemyTag = new string[]{string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty };

    private void OnTriggerEnter(Collider collider)
    {
        // Only a trigger on a Player-tagged object records anything.
        if (this.tag != "Player") return;
        if (collider.tag == "Character 1" || collider.tag == "Character 2" || collider.tag == "Enemy")
        {
            // When all six slots are full, new arrivals are not stored, but Enter is still set.
            if (hits < Enemy.GetLength(0))
            {
                Enemy[hits] = collider.gameObject;
                EnemyName[hits] = Enemy[hits].GetComponent<CharacterStatus>().Name;
                EnemyTag[hits] = collider.gameObject.tag;

                // The new entry sits at index hits, outside DeleteFriendNum's range, so it
                // survives and shifts down with each removal. Example: [friend, enemy] with hits 2
                // and a new enemy at slot 2; dropping the friend gives [enemy, new] with hits 1,
                // then hits becomes 2.
                if (FriendTarget && collider.tag == "Enemy")
                {
                    DeleteFriendNum();
                }
                if (collider.tag != "Enemy")
                {
                    FriendTarget = true;
                }
                if (hits < Enemy.GetLength(0))
                {
                    hits++;
                }
            }

            Enter = true;
        }
    }

    private void OnTriggerExit(Collider collider)
	{
        if (this.tag != "Player") return;

        if (collider.tag == "Character 1" || collider.tag == "Character 2" || collider.tag == "Enemy")
		{
			string Name = collider.gameObject.GetComponent<CharacterStatus> ().Name;
			// Finds the entry by object reference and removes only the first match; a collider
			// that was never stored removes nothing.
			for (int i = 0; i < Enemy.GetLength (0); i++)
			{
				if (Enemy [i] == collider.gameObject)
				{
					DeleteHitEnemy (i);
					return;
				}
			}
		}
	}

    /// <summary>
    /// Empties slot i and moves every later slot down one, leaving the last slot empty; removing
    /// index 1 from [A, B, C] gives [A, C, empty]. hits drops by one, and Enter is cleared when
    /// nothing is left.
    /// </summary>
    public void DeleteHitEnemy(int i)
    {
        EnemyName[i] = string.Empty;
        Enemy[i] = null;
        EnemyTag[i] = string.Empty;

        for (int n = i; n < Enemy.GetLength(0) - 1; n++)
        {
            if (n + 1 > Enemy.GetLength(0) - 1) break;
            EnemyName[n] = EnemyName[n + 1];
            Enemy[n] = Enemy[n + 1];
            EnemyTag[n] = EnemyTag[n + 1];

            EnemyName[n + 1] = string.Empty;
            Enemy[n + 1] = null;
            EnemyTag[n + 1] = string.Empty;
        }
        hits--;
        if (hits <= 0)
        {
            hits = 0;
            Enter = false;
        }
    }

    private void DeleteFriendNum()
    {
        // The loop stays at i after a removal, so an entry shifted into slot i is checked
        // too. Only the filled slots are examined.
        for (int i = 0; i < hits; )
        {
            if(EnemyTag[i] != "Enemy")
            {
                DeleteHitEnemy(i);
            }
            else
            {
                i++;
            }
        }
    }

    /// <summary>
    /// Clears all six slots whatever hits is, and also resets the friend flag.
    /// </summary>
    public void DeleteAll()
    {
        for (int i = 0; i < Enemy.GetLength(0); i++)
        {
            EnemyName[i] = string.Empty;
            Enemy[i] = null;
            EnemyTag[i] = string.Empty;
        }
        FriendTarget = false;
        hits = 0;
        Enter = false;
    }
}
