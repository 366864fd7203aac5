/*
 * Declares an empty demo class based on NPDisabledFeatureDemo.
 */
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
	public class NetworkConnectivityDemo : NPDisabledFeatureDemo
	{
	}
}
