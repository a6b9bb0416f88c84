// Stand-in for Prime31's Etcetera plug-in: the Android share sheet is not here, so each share is
// recorded as it would open.
using System.Collections.Generic;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		public struct Share
		{
			public string text;
			public string subject;
			public string chooserTitle;
			public string imagePath;
		}

		public static readonly List<Share> shared = new List<Share>();

		public static void shareWithNativeShareIntent(string text, string subject, string chooserTitle, string imagePath)
		{
			shared.Add(new Share { text = text, subject = subject, chooserTitle = chooserTitle, imagePath = imagePath });
		}
	}
}
