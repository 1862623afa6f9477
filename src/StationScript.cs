/*
 * Registers a station with GameManager and marks it checked when a player reaches it. Start adds
 * it to the shared list and raises the unchecked count. CheckThis, called by PlayerMotor, lowers
 * the count once, sets GameManager.color, adds bonus time and sends particles toward unchecked
 * stations of another colour.
 */
using UnityEngine;

public class StationScript : MonoBehaviour
{
    private                   bool         isChecked;

    public GameObject actualCheckable;
    private GameManager gm;

    public string color = "Orange";

    public float timeBonusInSec = 10f;
    // Start is called before the first frame update
    void Start()
    {
        GameManager.stations.Add(gameObject);
        GameManager.stationsNumberUnchecked++;
    }

    public void CheckThis()
    {
        // Repeated calls do nothing, so the count drops only once per station.
        if (isChecked) return;
        
        isChecked = true;
        GameManager.stationsNumberUnchecked--;

        // PlayerInput reads this colour to decide which player the next click moves.
        if (GameManager.stationsNumberUnchecked <= 0)
            GameManager.color = "Both";
        else
            GameManager.color = color;
        
        Debug.Log(GameManager.stationsNumberUnchecked);
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        actualCheckable.GetComponent<MeshRenderer>().material = gm.checkedMaterial;
        gm.timeRemaining += timeBonusInSec;

        foreach (var station in GameManager.stations)
        {
            if (station.GetComponent<StationScript>().color != color && !station.GetComponent<StationScript>().isChecked)
            {
                // The shared prefab is configured before each copy, so every copy flies from 20
                // units above this station to 3 above its own target station.
                var particleSend = gm.particleStation;

                var particleTarget = new GameObject();

                particleTarget.transform.position = station.transform.position + Vector3.up * 3f;

                particleSend.GetComponent<EffectSettings>().Target = particleTarget;
                particleSend.GetComponent<EffectSettings>().InstanceBehaviour =
                    EffectSettings.DeactivationEnum.DestroyAfterTime;
                particleSend.GetComponent<EffectSettings>().DestroyTimeDelay = 7f;

                particleSend.transform.position = transform.position + Vector3.up * 20f;
                Instantiate(particleSend);
            }
        }
    }

    #region Unity Functions

    private void Update()
    {
        if (!isChecked) return;
    }

    #endregion
}
