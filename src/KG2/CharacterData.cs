/*
 * Clothing data loaded from XML: a list of entries, each keyed by an integer Index and carrying
 * hair and outfit descriptions, a Monstermon name and a hint location. The lookup methods all scan
 * the list in order and return the field from the first entry whose Index matches. When no entry
 * matches, they fall back to the string "Error".
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace KG2
{
    [System.Serializable]
    public class ClothingInfoList
    {
        public List<ClothingInfo> Infos = new List<ClothingInfo>();

        /// <summary>
        /// Returns a new deserialized list; the instance it is called on is left unchanged.
        /// </summary>
        public ClothingInfoList LoadClothingData(TextAsset ta)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ClothingInfoList));
            StringReader streamReader = new StringReader(ta.text); // <-- Receives a string, not a TextAsset
            ClothingInfoList titleData = (ClothingInfoList)serializer.Deserialize(streamReader);
            streamReader.Close();

            return titleData;
        }

        /// <summary>
        /// Linear search, so duplicate Index values resolve to the earliest entry. For example,
        /// asking for Index 4 when no entry has it yields "Error".
        /// </summary>
        public string GetHairDescription(int x)
        {
            foreach (ClothingInfo info in Infos)
            {
                if (info.Index == x)
                {
                    return info.HairDescription;
                }
            }

            return "Error";
        }

        public string GetOutfitDescription(int x)
        {
            foreach (ClothingInfo info in Infos)
            {
                if (info.Index == x)
                {
                    return info.OutfitDescription;
                }
            }

            return "Error";
        }

        public string GetOutfitLocation(int x)
        {
            foreach (ClothingInfo info in Infos)
            {
                if (info.Index == x)
                {
                    return info.HintLocation;
                }
            }

            return "Error";
        }


        public string GetMonstermonName(int x)
        {
            foreach (ClothingInfo info in Infos)
            {
                if (info.Index == x)
                {
                    return info.MonstermonName;
                }
            }

            return "Error";
        }
    }


    [System.Serializable]
    public class ClothingInfo
    {
        public int Index;
        public string HairDescription;
        public string OutfitDescription;
        public string MonstermonName;
        public string HintLocation;
    }
}
