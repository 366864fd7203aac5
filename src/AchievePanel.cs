/*
 * Attaches a behaviour whose Start and Update hooks have empty bodies.
 */
using UnityEngine;

public class AchievePanel : MonoBehaviour {
    #region Life Cycle


    private void Start () {
		
    }
	
    private void Update () {
		
    }

    #endregion
}
