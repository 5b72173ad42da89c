/*
 * Holds one balance row: an integer hp_base, a float hp_factor, four type_ values and ten quality_
 * values, all numeric. InitWithAttributes converts each column from the dictionary into its field
 * and returns the same instance. Copy duplicates it without sharing state.
 */
namespace Ixvovik
{
	using System; 
	using System.Collections.Generic;
	
	public class PvpBalance : SqlDataBase 
	{
		public  int    id;
		/// <summary>
		/// hp_base is an int while hp_factor and every multiplier after it are floats. A fractional
		/// hp_base cell is therefore rounded by Convert.ToInt32, so 99.5 becomes 100.
		/// </summary>
		public  int    hp_base;
		public  float    hp_factor;
		public  float    type_1;
		public  float    type_2;
		public  float    type_3;
		public  float    type_4;
		/// <summary>
		/// The quality values are separate fields numbered 1 to 10; there is no quality_0.
		/// </summary>
		public  float    quality_1;
		public  float    quality_2;
		public  float    quality_3;
		public  float    quality_4;
		public  float    quality_5;
		public  float    quality_6;
		public  float    quality_7;
		public  float    quality_8;
		public  float    quality_9;
		public  float    quality_10;

		public PvpBalance(){}

		public static PvpBalance Copy(PvpBalance other)
		{
			return new PvpBalance{
				id = other.id,
				hp_base = other.hp_base,
				hp_factor = other.hp_factor,
				type_1 = other.type_1,
				type_2 = other.type_2,
				type_3 = other.type_3,
				type_4 = other.type_4,
				quality_1 = other.quality_1,
				quality_2 = other.quality_2,
				quality_3 = other.quality_3,
				quality_4 = other.quality_4,
				quality_5 = other.quality_5,
				quality_6 = other.quality_6,
				quality_7 = other.quality_7,
				quality_8 = other.quality_8,
				quality_9 = other.quality_9,
				quality_10 = other.quality_10,
			};
		}

		/// <summary>
		/// Float columns given as text are parsed with the current culture.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			id = Convert.ToInt32(data["id"]);
			hp_base = Convert.ToInt32(data["hp_base"]);
			hp_factor = Convert.ToSingle(data["hp_factor"]);
			type_1 = Convert.ToSingle(data["type_1"]);
			type_2 = Convert.ToSingle(data["type_2"]);
			type_3 = Convert.ToSingle(data["type_3"]);
			type_4 = Convert.ToSingle(data["type_4"]);
			quality_1 = Convert.ToSingle(data["quality_1"]);
			quality_2 = Convert.ToSingle(data["quality_2"]);
			quality_3 = Convert.ToSingle(data["quality_3"]);
			quality_4 = Convert.ToSingle(data["quality_4"]);
			quality_5 = Convert.ToSingle(data["quality_5"]);
			quality_6 = Convert.ToSingle(data["quality_6"]);
			quality_7 = Convert.ToSingle(data["quality_7"]);
			quality_8 = Convert.ToSingle(data["quality_8"]);
			quality_9 = Convert.ToSingle(data["quality_9"]);
			quality_10 = Convert.ToSingle(data["quality_10"]);
	
			return this;
		}
	};
}
