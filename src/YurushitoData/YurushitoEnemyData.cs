/*
 * Holds public, unvalidated data for a creature: an ID, a name and a type bitmask whose flags mark
 * seasons, moon and sun, with one checker per flag. The enemy subclass adds battle values.
 */
namespace YurushitoData
{
	/// <summary>
	/// よぉ戻しと基礎情報
	/// </summary>
	public class YurushitoBaseData
	{
		public int    YurushitoID;
		public string YurushitoName;
		public int    YurushitoType;
		public const int Spring = 0x01;
		public const int Summer = 0x02;
		public const int Autumn = 0x04;
		public const int Winter = 0x08;
		public const int Moon = 0x10;
		public const int Sun = 0x20;

		/// <summary>
		/// All sets every bit except the sign bit, so each checker returns true for it.
		/// </summary>
		public const int All = 0x7FFFFFFF;

		/// <summary>
		/// Tests the argument, not YurushitoType, so the field must be passed in to check it.
		/// </summary>
		public bool	isSpring(int type)	    
		{
			// True only when this bit is set; for example, type 0x05 passes isSpring and isAutumn
			// but fails isSummer.
			if(Spring == ( Spring & type )){return true;}
			else{return false;}
		}
		
		public bool	isSummer(int type)	    
		{
			if(Summer == ( Summer& type )){return true;}
			else{return false;}
		}
		
		public bool	isAutumn(int type)	    
		{
			if(Autumn == ( Autumn & type )){return true;}
			else{return false;}
		}
		
		public bool	isWinter(int type)	    
		{
			if(Winter == ( Winter & type )){return true;}
			else{return false;}
		}
		
		public bool	isMoon(int type)	    
		{
			if(Moon == ( Moon & type )){return true;}
			else{return false;}
		}
		
		public bool	isSun(int type)	    
		{
			if(Sun == ( Sun & type )){return true;}
			else{return false;}
		}
	}
	
	public class YurushitoEnemyData : YurushitoBaseData
	{
		// よぉ戻しバトルデータ
		public int	ID;
		public int	MaxLife;
		public int   Rarity;//レア度
	}
}
