/*
 * Keeps a hole made in the first part together with its mate in the second part; both are fixed
 * when the pair is built.
 */
namespace HolePairs
{
    internal sealed class HolePair
	{
        private readonly PARTITF.Hole holeInFirstPart;

		public PARTITF.Hole SecondHole
		{
			get
			{
				return holeInSecondPart;
			}
		}

        private readonly PARTITF.Hole holeInSecondPart;

		public HolePair(PARTITF.Hole holeInFirstPart, PARTITF.Hole holeInSecondPart)
		{
			this.holeInFirstPart = holeInFirstPart;
			this.holeInSecondPart = holeInSecondPart;
		}

		public PARTITF.Hole GetFirstHole()
		{
			return holeInFirstPart;
		}
	}
}
