/*
 * Registers itself as the plugin's rate-my-app delegate on wake. It then allows the dialog every
 * time it is asked and replaces the dialog's message just before it is shown.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class RateMyAppAdvanced : MonoBehaviour, IRateMyAppDelegate
{
	#region Unity Methods

	void Awake ()
	{
		NPBinding.Utility.RateMyApp.Delegate	= this;		
	}

	#endregion


	#region IRateMyAppDelegate Methods

	public bool CanShowRateMyAppDialog()
	{
		// Return true every time to see your logic working :)
		return true;
	}
	
	public void OnBeforeShowingRateMyAppDialog()
	{
		// Use this method to localise message section of rate my app dialog
		NPSettings.Utility.RateMyApp.Message = "My own localised message";
	}
	#endregion
}
