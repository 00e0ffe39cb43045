/*
 * Uses a CullingGroup tied to the main camera to switch target objects on and off. Start registers
 * one 1.5-unit sphere per target with five distance bands, Update moves the spheres onto the
 * targets, and the group calls OnChange when a sphere's visibility or band changes; OnDestroy
 * unhooks and disposes the group.
 */
using UnityEngine;

/// <summary> 描画状態の変化を検出する例 </summary>
public class CullingGroupSample : MonoBehaviour
{
    private CullingGroup group;
    private BoundingSphere[] bounds;

    [SerializeField]
    private Transform[] targets;

    void Start()
    {
        // CullingGroup を作成
        group = new CullingGroup();

        // 描画状態の判定時に、どのカメラとの距離を使うかを指定
        group.targetCamera = Camera.main;
        // Bands are measured from the camera's position, so they follow the camera as it moves.
        group.SetDistanceReferencePoint(Camera.main.transform);

        // 距離の境界を設定 (CullingGroup の仕様により要素数は 5 まで)
        group.SetBoundingDistances(new float[]{ 1f, 5f, 10f, 30f, 100f });

        // ターゲットに対応するバウンディングスフィアを作成し、CullingGroup に登録
        bounds = new BoundingSphere[targets.Length];
        // Positions stay at zero until the first Update copies in the target positions.
        for (var i = 0; i < bounds.Length; i++)
            bounds[i].radius = 1.5f;
        group.SetBoundingSpheres(bounds);
        // Only the first targets.Length spheres are evaluated.
        group.SetBoundingSphereCount(targets.Length);

        // 描画状態の変化時に呼び出されるコールバックを登録
        group.onStateChanged = OnChange;
    }

    /// <summary>
    /// Because the group reads from the array passed to SetBoundingSpheres, writing into bounds is
    /// enough, with no re-registration.
    /// </summary>
    void Update()
    {
        // 各ターゲットの位置を更新
        for (var i = 0; i < bounds.Length; i++)
            bounds[i].position = targets[i].position;
    }

    void OnDestroy()
    {
        // コールバックを削除して CullingGroup を破棄
        group.onStateChanged -= OnChange;
        // Dispose releases the group's native resources; clearing the field keeps it from being
        // used afterwards.
        group.Dispose();
        group = null;
    }

    /// <summary> 描画状態の変化を受け取り、ターゲットの表示/非表示を切り替える </summary>
    /// <param name="ev"></param>
    private void OnChange(CullingGroupEvent ev)
    {
        targets[ev.index].gameObject.SetActive(ev.isVisible);

        // With bands at 1, 5, 10, 30 and 100, band 3 or higher means farther than 10 units, so
        // even a visible target is hidden there.
        if (ev.currentDistance > 2) // 距離レベルが 2 を超えていれば非表示にする
            targets[ev.index].gameObject.SetActive(false);
    }
}
