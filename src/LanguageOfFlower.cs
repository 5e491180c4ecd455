/*
 * Maps an index to name strings. Each group of 4 consecutive numbers shares a three-digit group
 * number (index/4+1) and takes a 1-4 suffix (index%4+1). ReturnLanguage looks up one of 16 fixed
 * texts.
 */
using UnityEngine;

public class LanguageOfFlower : Singleton<LanguageOfFlower> {

		private string[] FlowerLanguage = new string[16];
		public string ReturnViewingname(int LanguageNumber){
	
				string viewingName;
				// Example: 5 gives 5/4+1 = 2, formatted "002", and 5%4+1 = 2, so "002y_2s".
				viewingName = ((LanguageNumber / 4 + 1).ToString ("000") + "y_" + ((LanguageNumber % 4 + 1)).ToString () + "s");

		return viewingName;
	
		}

	public string Returnspritename(int LanguageNumber , bool  clearflag){
		
		string spritename;
		if (clearflag) {
						// Same pattern as ReturnViewingname with a prefix and a suffix chosen by
						// clearflag.
						spritename = "03_album_" + ((LanguageNumber / 4 + 1).ToString ("000") + "y_" + ((LanguageNumber % 4 + 1)).ToString () + "s_cl");
				} else {
						spritename = "03_album_" + ((LanguageNumber / 4 + 1).ToString ("000") + "y_" + ((LanguageNumber % 4 + 1)).ToString () + "s_n");
				}
		return spritename;
		
	}
		/// <summary>
		/// Refills the array on every call; indices outside 0-15 throw IndexOutOfRangeException.
		/// </summary>
		public string ReturnLanguage(int LanguageNumber){
				FlowerLanguage [00] = "私はあなただけを見つめる";
				FlowerLanguage [01] = "あなたがいれば私の苦しみは和らぐ";
				FlowerLanguage [02] = "恋の奴隷";
				FlowerLanguage [03] = "栄光をともに";
				FlowerLanguage [04] = "博愛";
				FlowerLanguage [05] = "かなえられた希望";
				FlowerLanguage [06] = "別れの悲しみ";
				FlowerLanguage [07] = "うぬぼれ";
				FlowerLanguage [08] = "あなたを待っています";
				FlowerLanguage [09] = "愛、純潔";
				FlowerLanguage [10] = "やすらぎ";
				FlowerLanguage [11] = "精神的な美しさ";
				FlowerLanguage [12] = "純潔";
				FlowerLanguage [13] = "私はあなただけを見つめる";
				FlowerLanguage [14] = "私はあなただけを見つめる";
				FlowerLanguage [15] = "私はあなただけを見つめる";
		return FlowerLanguage[LanguageNumber];
		}

}
