/*
 * Holds a 50-slot card array and writes it as XML to path, replacing any file already there.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

namespace KG2
{
	[System.Serializable]
	public class MonstermonList
	{
		public Monstermon[] MonstermonCards = new Monstermon[50];
		public void Save(string path)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(MonstermonList));
			using(FileStream stream = new FileStream(path, FileMode.Create))
			{
				serializer.Serialize(stream, this);
			}
		}
	}

}
