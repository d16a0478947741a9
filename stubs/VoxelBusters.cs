// Stand-in for the native share sheet (VoxelBusters.NativePlugins): ShowView prints the text and
// the image size to EngineHost's log, then calls back with a closed result. The other types are
// only what the two demo files in src/ need to compile; the demos call nothing.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public enum eShareResult { CLOSED }

	public class ShareSheet
	{
		public string Text { get; set; }
		internal Texture2D image;
		public void AttachImage (Texture2D texture) { image = texture; }
	}

	public static class NPBinding
	{
		public static readonly UIBinding UI = new UIBinding ();
		public static readonly SharingBinding Sharing = new SharingBinding ();

		public class UIBinding
		{
			public void SetPopoverPointAtLastTouchPosition () { }
		}

		public class SharingBinding
		{
			public delegate void SharingCompletion (eShareResult result);

			public void ShowView (ShareSheet sheet, SharingCompletion onCompletion)
			{
				EngineHost.Log ("share: " + sheet.Text + (sheet.image == null ? "" : " [image " + sheet.image.width + "x" + sheet.image.height + "]"));
				onCompletion (eShareResult.CLOSED);
			}
		}
	}

	public class AddressBookContact { }
}

namespace VoxelBusters.NativePlugins.Demo
{
	public class NPDisabledFeatureDemo : MonoBehaviour { }
}

namespace VoxelBusters.NativePlugins.Demo.DemoUtility
{
	public class DemoGUIWindow { }
}

namespace VoxelBusters.Utility
{
	public class GUIScrollView { }
}

namespace VoxelBusters.DebugPRO
{
	public class Console { }
}

namespace VoxelBusters.AssetStoreProductUtility.Demo
{
	public class DemoMainMenu { }
}
