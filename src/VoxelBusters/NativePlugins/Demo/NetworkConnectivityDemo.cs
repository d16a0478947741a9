/*
 * Network connectivity demo that adds nothing to NPDisabledFeatureDemo.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.DebugPRO;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	public class NetworkConnectivityDemo : NPDisabledFeatureDemo
	{
		
	}
}
