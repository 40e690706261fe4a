/*
 * Reads the scatter chance and symbol probabilities from the probabilites child, keeping earlier
 * values when it is absent; scatter is given in percent, so 5 becomes .05.
 */
using System.Linq;
using System.Xml.Linq;

namespace BigFruits
{
	public class Probabilities : ProbabilityReader, IXmlInfo
	{
		public float specialScatter;

		// The symbols' base probabilities, weakest first.
		public float[] symbolsProbs = new float[0];

		public void Load(XElement xel)
		{
			var el = xel.Element("probabilites");
			if (el == null) { return; }

			specialScatter = LoadValue(el, "specialScatter", 0f, .01f);
			symbolsProbs = el.Elements("symbol").Select(symbol => LoadValue(symbol, "prob", 1f, 1f)).ToArray();
		}
	}
}
