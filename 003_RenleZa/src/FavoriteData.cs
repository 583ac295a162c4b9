using System.Drawing;

namespace RenleZa
{
	/// <summary>
	/// A favourite: the filter's saved settings text plus an optional preview thumbnail this object
	/// disposes.
	/// </summary>
	public class FavoriteData
	{
		public string serializedFilter = string.Empty;
		public Bitmap thumb = null;

		public FavoriteData(string filter, Bitmap thumb)
		{
			serializedFilter = filter;
			this.thumb = thumb;
		}

		public FavoriteData Clone()
		{
			// If cloning the thumbnail throws, the copy keeps the settings and has no thumbnail,
			// to be regenerated later.
			try
			{
				return new FavoriteData(serializedFilter, thumb == null ? null : (Bitmap)thumb.Clone());
			}
			catch { }

			return new FavoriteData(serializedFilter, null);
		}

		public void Dispose()
		{
			Utility.DisposeImage(ref thumb);
		}
	}
}
