/*
 * Sets the sprites and effect animations of one star object, whose child objects are looked up by
 * name on each call.
 */
using UnityEngine;

public class Star : MonoBehaviour {
	public	bool	NotVanish;		//scroll等で戻って元の位置に来た時に消えるかどうか
	string StarName;
		
	/// <summary>
	///  ステージ星の状態を変える
	/// </summary>
	/// <param name="StarPieceNum">ステージ星のかけら名連番(0〜2)</param>
	/// <param name="StarState">星の状態(0:まだ取れていない 1:入手ずみ 2:取得できない)</param>
	public void ChackStarPiece(int StarPieceNum , int StarState){

		// Child names are 1-based, e.g. StarPieceNum 0 selects "StarPiece1".
		StarName = "StarPiece"+(StarPieceNum+1).ToString();

		if (StarState == 0){
			gameObject.transform.Find(StarName).GetComponent<UISprite>().spriteName = "00_star_kakera_0"+(StarPieceNum+1).ToString();
		}	
		else if (StarState == 1){
			// State 1, and any value other than 0 and 1, uses StarPieceNum%3+1, so 0 gives suffix
			// 1 and 2 gives 3. State 0 uses StarPieceNum+1 without the modulo.
			gameObject.transform.Find(StarName).GetComponent<UISprite>().spriteName = "00_star_red_kakera0"+ (StarPieceNum%3 + 1).ToString();
		}
		else{
			gameObject.transform.Find(StarName).GetComponent<UISprite>().spriteName = "00_star_enpty_kakera0"+ (StarPieceNum%3 + 1).ToString();

		}

	}

	//Success(star取れたときのangent、きらめき)を出したい時等に使って
	public void SuccessEffectOn(){
		// Both effect pairs call the same component type on differently named children, DispAnim
		// to show and IdlingAnim to stop.
		gameObject.transform.Find("SuccessEffect").GetComponent<UniSuccessEffect>().DispAnim();
	}
	public void SuccessEffectOff(){
		gameObject.transform.Find("SuccessEffect").GetComponent<UniSuccessEffect>().IdlingAnim();
	}

	//LevelUpエフェクトを出したい時等に使って
	public void LevelupEffectOn(){
		gameObject.transform.Find("LevelUpEffect").GetComponent<UniSuccessEffect>().DispAnim();
	}
	public void LevelupEffectOff(){
		gameObject.transform.Find("LevelUpEffect").GetComponent<UniSuccessEffect>().IdlingAnim();
	}
}
