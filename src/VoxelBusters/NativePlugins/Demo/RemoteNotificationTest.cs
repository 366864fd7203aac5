/*
 * Declares a demo class whose only field is an inspector-set notification type, marked with
 * EnumMaskField.
 */
using UnityEngine;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;

namespace VoxelBusters.NativePlugins.Demo
{
	public class RemoteNotificationTest : NPDisabledFeatureDemo
	{	
		#region Properties

		[SerializeField, EnumMaskField(typeof(NotificationType))]
		private NotificationType	m_notificationType;

		#endregion
	}
}
