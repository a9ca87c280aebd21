/*
 * Holds the death screen's title, restart and quit texts plus messages paired with a death index,
 * all filled in by LoadDeathMessage deserializing the XML text of a Unity TextAsset.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;


namespace DeathMessageDataClass 
{
  public class DeathMessage
  {
    public int DeathIndex;
    public string Message;
  }

  [System.Serializable]
  public class DeathMessages 
  {
    public string TitleText;
    public string RestartCurrentText;
    public string RestartOtherText;
    public string RestartFromBedroomText;
    public string QuitText;    

    public List<DeathMessage> Messages;

    public DeathMessages()
    { 
      // Starting with an empty list means an instance whose XML omits Messages still has a usable,
      // non-null list.
      Messages = new List<DeathMessage>();
    }

    public static DeathMessages LoadDeathMessage(TextAsset ta)
		{
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(DeathMessages));
      StringReader sr = new StringReader(ta.text);
      DeathMessages t = (DeathMessages)serializer.Deserialize(sr);
			sr.Close();

			return t;
		}

  }
}
