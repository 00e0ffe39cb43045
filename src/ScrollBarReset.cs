/*
 * Moves the Scrollbar on the same GameObject to value 0 once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// スクロールバーの位置をリセットする
/// 攻略本系のコンテンツでVerticalScrollの位置がスクリプト実行時に狂うのを防ぐ
/// </summary>
public class ScrollBarReset : MonoBehaviour {

	void Start ()
    {
		GetComponent <Scrollbar> (). value = 0;
	}
}
