using UnityEngine;

public static class GameObjectExtensions
{
	/// <summary>
	/// GameObjectにコンポーネントが付いているかを確認する拡張メソッド
	/// </summary>
	/// <typeparam name="T">コンポーネントクラス</typeparam>
	/// <param name="self">自身</param>
	/// <returns>コンポーネントが付いているならtrue</returns>
	public static bool HasComponent<T>(this GameObject self)
		where T : Component
	{
		// Uses Unity's overloaded != so a destroyed component counts as absent.
		return self.GetComponent<T>() != null;
	}
}
