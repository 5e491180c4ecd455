/*
 * Describes one character entry as held in the master player list and in the user's saved list. It
 * adds per-star power and charge tables to the shared base fields. The copy constructor builds
 * independent user entries from master ones. The read-only properties pick the current value out
 * of each table by the matching star count, and return zero instead of throwing.
 */
using System.Collections.Generic;

namespace YurushitoData {
	public class YurushitoPlayerData : YurushitoData.YurushitoBaseData {
		public int ID;
        public List<int> PowerList;
        public List<double> ChargeList;
        public int StarCountForPower;
        public int StarCountForCharge;
		public YurushitoCapturedType YurushitoCapturedType;
		public bool IsSelected;

		public YurushitoPlayerData() {
			YurushitoID = 0;
			YurushitoName = string.Empty;
			YurushitoType = 1;
			ID = 1;
			YurushitoCapturedType = YurushitoCapturedType.UnKnown;
			IsSelected = false;
		}

		public YurushitoPlayerData( YurushitoPlayerData source ) {
			this.YurushitoID = source.YurushitoID;
			this.YurushitoName = source.YurushitoName;
			this.YurushitoType = source.YurushitoType;
			this.ID = source.ID;
			// Making new lists lets the copy change its tables without touching the source. The
			// two star counts are not copied and start at 0.
			this.PowerList = new List<int>( source.PowerList ) ;
			this.ChargeList = new List<double>( source.ChargeList ) ;
			this.YurushitoCapturedType = source.YurushitoCapturedType;
			this.IsSelected = source.IsSelected;
		}

        public int Power
        {
            get{
                try{
                    // The star count is a zero-based index. PowerList [10,20,30] with
                    // StarCountForPower 1 gives 20. An index of 3, or a null list, falls into the
                    // catch and gives 0.
                    return PowerList[ StarCountForPower ];
                }catch{
                    return 0;
                }
            }
        }

        public double Charge
        {
            get{
                try{
                    return ChargeList[ StarCountForCharge ];
                }catch{
                    return 0.0;
                }
            }
        }

        public int StarCountForPowerMax
        {
            get{
                try{
                    // Returns the highest valid star index: three entries give 2. An empty list
                    // gives -1, and only a null list reaches the catch and returns 0.
                    return PowerList.Count -1;
                }catch{
                    return 0;
                }
            }
        }

        public int StarCountForChargeMax
        {
            get {
                try{
                    return ChargeList.Count -1;
                }catch{
                    return 0;
                }
            }
        }
	}
}
