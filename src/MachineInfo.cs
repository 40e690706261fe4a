/*
 * Reads the special game type; a missing or unknown name leaves none, the default.
 */
using System;
using System.Xml.Linq;

namespace BigFruits
{
	public class MachineInfo : IXmlInfo
	{
		public SpecialGameType specialGameType;

		public void Load(XElement xel)
		{
			Enum.TryParse((string)xel.Attribute("specialGameType"), out specialGameType);
		}
	}
}
