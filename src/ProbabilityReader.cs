using System.Globalization;
using System.Xml.Linq;

namespace BigFruits
{
	public class ProbabilityReader
	{
		// The attribute as a float, or def when it is missing, times scale.
		protected float LoadValue(XElement el, string name, float def, float scale)
		{
			var attribute = el.Attribute(name);
			float value = attribute == null ? def : float.Parse(attribute.Value, CultureInfo.InvariantCulture);

			return value * scale;
		}
	}
}
