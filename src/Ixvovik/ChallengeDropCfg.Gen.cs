/*
 * Holds one drop row: a probability, a count column, and ten numbered slots that each carry an
 * item type, item id, a RevID value and a weight. InitWithAttributes reads the three leading
 * columns and all forty slot columns from a column dictionary and returns the same instance. Copy
 * makes an independent duplicate. The slots are flat fields rather than an array, so each slot
 * index appears in the field list, in Copy and in InitWithAttributes.
 */
namespace Ixvovik
{
	using System; 
	using System.Collections.Generic;
	
	public class ChallengeDropCfg : SqlDataBase 
	{
		public  int    id;
		public  float    fProbability;
		/// <summary>
		/// iDropTypeNum is stored as read. InitWithAttributes still reads all ten slots whatever
		/// its value, so every row must carry every slot column.
		/// </summary>
		public  int    iDropTypeNum;
		/// <summary>
		/// This is slot 1 of ten. Every slot repeats the same four fields in the order type, id,
		/// RevID, weight, and the numbering runs 1 to 10 with no slot 0.
		/// </summary>
		public  int    iItemType1;
		public  int    iItemID1;
		public  int    iRevID1;
		public  int    iItemWeight1;
		public  int    iItemType2;
		public  int    iItemID2;
		public  int    iRevID2;
		public  int    iItemWeight2;
		public  int    iItemType3;
		public  int    iItemID3;
		public  int    iRevID3;
		public  int    iItemWeight3;
		public  int    iItemType4;
		public  int    iItemID4;
		public  int    iRevID4;
		public  int    iItemWeight4;
		public  int    iItemType5;
		public  int    iItemID5;
		public  int    iRevID5;
		public  int    iItemWeight5;
		public  int    iItemType6;
		public  int    iItemID6;
		public  int    iRevID6;
		public  int    iItemWeight6;
		public  int    iItemType7;
		public  int    iItemID7;
		public  int    iRevID7;
		public  int    iItemWeight7;
		public  int    iItemType8;
		public  int    iItemID8;
		public  int    iRevID8;
		public  int    iItemWeight8;
		public  int    iItemType9;
		public  int    iItemID9;
		public  int    iRevID9;
		public  int    iItemWeight9;
		public  int    iItemType10;
		public  int    iItemID10;
		public  int    iRevID10;
		public  int    iItemWeight10;

		public ChallengeDropCfg(){}

		/// <summary>
		/// Adding or removing a slot means editing the field list, this initializer and
		/// InitWithAttributes together; a field left out here keeps its default 0 in the copy.
		/// </summary>
		public static ChallengeDropCfg Copy(ChallengeDropCfg other)
		{
			return new ChallengeDropCfg{
				id = other.id,
				fProbability = other.fProbability,
				iDropTypeNum = other.iDropTypeNum,
				iItemType1 = other.iItemType1,
				iItemID1 = other.iItemID1,
				iRevID1 = other.iRevID1,
				iItemWeight1 = other.iItemWeight1,
				iItemType2 = other.iItemType2,
				iItemID2 = other.iItemID2,
				iRevID2 = other.iRevID2,
				iItemWeight2 = other.iItemWeight2,
				iItemType3 = other.iItemType3,
				iItemID3 = other.iItemID3,
				iRevID3 = other.iRevID3,
				iItemWeight3 = other.iItemWeight3,
				iItemType4 = other.iItemType4,
				iItemID4 = other.iItemID4,
				iRevID4 = other.iRevID4,
				iItemWeight4 = other.iItemWeight4,
				iItemType5 = other.iItemType5,
				iItemID5 = other.iItemID5,
				iRevID5 = other.iRevID5,
				iItemWeight5 = other.iItemWeight5,
				iItemType6 = other.iItemType6,
				iItemID6 = other.iItemID6,
				iRevID6 = other.iRevID6,
				iItemWeight6 = other.iItemWeight6,
				iItemType7 = other.iItemType7,
				iItemID7 = other.iItemID7,
				iRevID7 = other.iRevID7,
				iItemWeight7 = other.iItemWeight7,
				iItemType8 = other.iItemType8,
				iItemID8 = other.iItemID8,
				iRevID8 = other.iRevID8,
				iItemWeight8 = other.iItemWeight8,
				iItemType9 = other.iItemType9,
				iItemID9 = other.iItemID9,
				iRevID9 = other.iRevID9,
				iItemWeight9 = other.iItemWeight9,
				iItemType10 = other.iItemType10,
				iItemID10 = other.iItemID10,
				iRevID10 = other.iRevID10,
				iItemWeight10 = other.iItemWeight10,
			};
		}

		/// <summary>
		/// Slot columns are read in field order. A missing column such as iItemWeight7 throws
		/// KeyNotFoundException after slots 1 to 6 have been written. A fractional numeric cell is
		/// rounded to an int, with halves going to the even neighbour.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			id = Convert.ToInt32(data["id"]);
			// fProbability is the only float in the row; if the cell holds text, it is parsed with
			// the current culture's decimal separator.
			fProbability = Convert.ToSingle(data["fProbability"]);
			iDropTypeNum = Convert.ToInt32(data["iDropTypeNum"]);
			iItemType1 = Convert.ToInt32(data["iItemType1"]);
			iItemID1 = Convert.ToInt32(data["iItemID1"]);
			iRevID1 = Convert.ToInt32(data["iRevID1"]);
			iItemWeight1 = Convert.ToInt32(data["iItemWeight1"]);
			iItemType2 = Convert.ToInt32(data["iItemType2"]);
			iItemID2 = Convert.ToInt32(data["iItemID2"]);
			iRevID2 = Convert.ToInt32(data["iRevID2"]);
			iItemWeight2 = Convert.ToInt32(data["iItemWeight2"]);
			iItemType3 = Convert.ToInt32(data["iItemType3"]);
			iItemID3 = Convert.ToInt32(data["iItemID3"]);
			iRevID3 = Convert.ToInt32(data["iRevID3"]);
			iItemWeight3 = Convert.ToInt32(data["iItemWeight3"]);
			iItemType4 = Convert.ToInt32(data["iItemType4"]);
			iItemID4 = Convert.ToInt32(data["iItemID4"]);
			iRevID4 = Convert.ToInt32(data["iRevID4"]);
			iItemWeight4 = Convert.ToInt32(data["iItemWeight4"]);
			iItemType5 = Convert.ToInt32(data["iItemType5"]);
			iItemID5 = Convert.ToInt32(data["iItemID5"]);
			iRevID5 = Convert.ToInt32(data["iRevID5"]);
			iItemWeight5 = Convert.ToInt32(data["iItemWeight5"]);
			iItemType6 = Convert.ToInt32(data["iItemType6"]);
			iItemID6 = Convert.ToInt32(data["iItemID6"]);
			iRevID6 = Convert.ToInt32(data["iRevID6"]);
			iItemWeight6 = Convert.ToInt32(data["iItemWeight6"]);
			iItemType7 = Convert.ToInt32(data["iItemType7"]);
			iItemID7 = Convert.ToInt32(data["iItemID7"]);
			iRevID7 = Convert.ToInt32(data["iRevID7"]);
			iItemWeight7 = Convert.ToInt32(data["iItemWeight7"]);
			iItemType8 = Convert.ToInt32(data["iItemType8"]);
			iItemID8 = Convert.ToInt32(data["iItemID8"]);
			iRevID8 = Convert.ToInt32(data["iRevID8"]);
			iItemWeight8 = Convert.ToInt32(data["iItemWeight8"]);
			iItemType9 = Convert.ToInt32(data["iItemType9"]);
			iItemID9 = Convert.ToInt32(data["iItemID9"]);
			iRevID9 = Convert.ToInt32(data["iRevID9"]);
			iItemWeight9 = Convert.ToInt32(data["iItemWeight9"]);
			iItemType10 = Convert.ToInt32(data["iItemType10"]);
			iItemID10 = Convert.ToInt32(data["iItemID10"]);
			iRevID10 = Convert.ToInt32(data["iRevID10"]);
			iItemWeight10 = Convert.ToInt32(data["iItemWeight10"]);
	
			return this;
		}
	};
}
