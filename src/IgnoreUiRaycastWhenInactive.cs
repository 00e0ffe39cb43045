using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// HUD全体が非表示になっている時はHUDオブジェクトの当たり判定を無効化する
/// </summary>
public class IgnoreUiRaycastWhenInactive : MonoBehaviour, ICanvasRaycastFilter
{
	/// <summary>
	/// HUD全体に当たり判定の無効機能を付与するときはCanvasコンポーネントのオブジェクトにアタッチする。直接アタッチのみ
	/// </summary>
	/// <param name="screenPoint"></param>
	/// <param name="eventCamera"></param>
	public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
	{
		// False while this object or any parent is inactive, so taps pass through the hidden HUD.
		return gameObject.activeInHierarchy;
	}
}
