/*
 * Holds layout values and contact data fields for an address book demo built on
 * NPDisabledFeatureDemo: rows of 150 units, with at most 50 contacts rendered.
 */
using UnityEngine;
using VoxelBusters.AssetStoreProductUtility.Demo;
using VoxelBusters.NativePlugins.Demo.DemoUtility;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	public class AddressBookDemo : NPDisabledFeatureDemo
	{
		#region Properties

		private float m_eachColumnWidth;

		private float m_eachRowHeight = 150f;
		
		private int m_maxContactsToRender	= 50;
		
		private AddressBookContact[] m_contactsInfo;

		private Texture[] m_contactPictures;

		private GUIScrollView m_contactsScrollView;
		#endregion
	}

}
