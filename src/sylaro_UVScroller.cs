using UnityEngine;

/// <summary>
/// UVの操作なんだけど、うまく思った挙動になってないことがある。
/// </summary>
public class sylaro_UVScroller : MonoBehaviour
{
    /// <summary>
    /// 対象マテリアルスロット
    /// </summary>
    public int targetMaterialSlot = 0;
    /// <summary>
    /// Rendererのメモリ確保用
    /// </summary>
    private Renderer myrender;
    /// <summary>
    /// x方向のスピードを設定
    /// </summary>
    public float speedX;
    /// <summary>
    /// y方向のスピードを設定
    /// </summary>
    public float speedY = 0.5f;
    /// <summary>
    /// xの時間記憶用
    /// </summary>
    float timeWentX = 0.0f;
    /// <summary>
    /// yの時間記憶用
    /// </summary>
    float timeWentY = 0.0f;

    void Start( )
    {
        // 自分のRendererを記録
        myrender = GetComponent<Renderer>( );
    }

    void Update( )
    {
        // 時間足して
        timeWentY += Time.deltaTime * speedY;
        // Offsets accumulate without wrapping. With speedY 0.5 the texture moves half its size per
        // second.
        timeWentX += Time.deltaTime * speedX;

        // マテリアルの時間の数値像定
        myrender.material.SetTextureOffset( "_MainTex" , new Vector2( timeWentX , timeWentY ) );
    }
}
