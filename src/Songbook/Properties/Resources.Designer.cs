using System.ComponentModel;
using System.Globalization;
using System.Resources;
namespace SongBook.Properties
{
	internal class Resources
	{
		private static ResourceManager _resMgr;

		private static CultureInfo _resCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				if (Resources._resMgr == null)
				{
					Resources._resMgr = new ResourceManager("SongBook.Properties.Resources", typeof(Resources).Assembly);
				}
				return Resources._resMgr;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return Resources._resCulture;
			}
			set
			{
				Resources._resCulture = value;
			}
		}

		internal Resources()
		{
		}
	}
}
