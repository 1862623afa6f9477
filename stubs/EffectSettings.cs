// Stand-in for the outside effects component that StationScript drives, which is not in the repo: a
// small replacement with only what StationScript sets, written from that caller. The effect turns
// toward its Target and, with DestroyAfterTime, is destroyed DestroyTimeDelay seconds after it starts.
using UnityEngine;

/// <summary>
/// A particle effect aimed at Target that removes itself after a delay.
/// </summary>
public class EffectSettings : MonoBehaviour
{
    public enum DeactivationEnum
    {
        DestroyAfterTime
    }

    public GameObject       Target;
    public DeactivationEnum InstanceBehaviour;
    public float            DestroyTimeDelay;

    private float elapsed;

    #region Unity Functions

    private void Start()
    {
        if (Target)
            transform.LookAt(Target.transform.position);
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        if (InstanceBehaviour == DeactivationEnum.DestroyAfterTime && elapsed >= DestroyTimeDelay)
            Destroy(gameObject);
    }

    #endregion
}
