/*
 * Two enums naming item states and system tiers.
 */
using Microsoft.DDSolutions;

namespace Microsoft.DDSolutions.UI {
	public enum ItemState {
		/// <summary>
		/// Zero, so default(ItemState) is Uninitialized.
		/// </summary>
		Uninitialized = 0,
		Initial,
		Deleted,
		Unselected,
		Added
	}

   public enum SystemTier {
		Client = 0,
		SharePoint,
		ReportServer,
		Tfs
   }

}
