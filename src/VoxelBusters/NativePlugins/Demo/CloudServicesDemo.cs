/*
 * Declares an empty demo class based on NPDisabledFeatureDemo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VoxelBusters.NativePlugins.Demo
{
	public class CloudServicesDemo : NPDisabledFeatureDemo
	{
	}
}
