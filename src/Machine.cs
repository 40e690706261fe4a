/*
 * Reads the slot count; a missing slots attribute makes the cast throw.
 */
using System.Xml.Linq;

namespace BigFruits
{
	public class Machine : IXmlInfo
	{
		public int NumberOfSlots;

		public void Load(XElement xel)
		{
			NumberOfSlots = (int)xel.Attribute("slots");
		}
	}
}
