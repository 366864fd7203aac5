/*
 * Declares an address book demo class based on NPDisabledFeatureDemo, holding only layout values
 * and contact data fields, with no behaviour of its own.
 */
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	public class AddressBookDemo : NPDisabledFeatureDemo
	{
		#region Properties

		private float			m_eachColumnWidth;
		private float			m_eachRowHeight			= 150;
		private int				m_maxContactsToRender	= 50;

		private AddressBookContact[]    m_contactsInfo;
		private Texture[]				m_contactPictures;
		private GUIScrollView           m_contactsScrollView;

		#endregion
	}
}
