/*
 * Holds one measurement-condition record followed by a fixed run of 192 tone points, and moves
 * them to and from a blob. The reading constructor and EncodeData both handle MeasCond first and
 * then the points in index order, so the two must stay in step. Compare walks both curves side by
 * side and appends an entry for each difference to a shared collection.
 */
using System.Collections.Specialized;
using NoahFrameworkUtility;

namespace Audiogram200
{
	public class TABLBAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint[] Curve;

		public TABLBAudiogram()
		{
			MeasCond = new TMeasCond();
			Curve = new TTonePoint[192];
			for (int i = 0; i < 192; i++)
				Curve[i] = new TTonePoint();
		}

		public TABLBAudiogram(BlobReader br)
		{
			this.MeasCond = new TMeasCond(br);
			Curve = new TTonePoint[192];
			for (int i = 0; i < 192; i++)
				Curve[i] = new TTonePoint(br);
		}

		public void EncodeData(BlobWriter bw)
		{
			MeasCond.EncodeData(bw);
			for (int i = 0; i < 192; i++)
			{
				Curve[i].EncodeData(bw);
			}
		}

		public void Compare(TABLBAudiogram audiogram, ref StringCollection collection)
		{
			MeasCond.Compare(audiogram.MeasCond, "TABLBAudiogram.TMeasCond", ref collection);
			int i = 0;
			foreach(TTonePoint point in Curve)
			{
				// For index 5 the prefix handed to the point is "TABLBAudiogram.Curve[5]".
				string s = "TABLBAudiogram.Curve["+i.ToString()+"]";
				point.Compare(audiogram.Curve[i], s, ref collection);
				i++;
			}
		}
	}
}
