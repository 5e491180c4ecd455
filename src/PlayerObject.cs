/*
 * Sets up the player character's visual on the object tagged "Player" and reports stats for the
 * currently selected player data. The stat properties query YurushitoRepositories on every access,
 * while GetYurushitoAttribute reads the cached playerShito, which Initialize or SetPlayer fills.
 * SetPlayer adds an AddYurushitoScaleform component and changePlayer reuses it, so SetPlayer must
 * run first on that object. The loaded scene name picks the starting motion and render queue.
 */
using UnityEngine;

/// <summary>
/// プレイヤーオブジェクトクラス
/// </summary>
public class PlayerObject : ShitoObject
{
	//プレイヤーの悠人情報データ
	private YurushitoData.YurushitoPlayerData playerShito;

	public int AttackPower {
		get {
			return Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData().Power;
		}
	}

	public double ChargePower {
		get {
			return Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData().Charge;
		}
	}

	public int shitoIndex {
		get {
			return Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData().YurushitoID;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="playerShitoID">Player.</param>
	public void Initialize(int playerShitoID)
	{
		// SetPlayer later overwrites this with the current data, so whichever of the two runs last
		// decides what GetYurushitoAttribute sees.
		this.playerShito
			= Singleton<YurushitoRepositories>.Instance.GetYurushitoPlayerData(playerShitoID);
	}

	/// <summary>
	/// PlayerのYurushitoを設定
	/// </summary>
	public void SetPlayer(int id){
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		// AddComponent adds a new instance on every call, and changePlayer later finds it with
		// GetComponent.
		AddYurushitoScaleform comp = player.AddComponent<AddYurushitoScaleform>();
		playerShito = Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData();

		//idの値から、適用させるswfを決定
		if(Application.loadedLevelName == "Yurushito"){
			// The id is padded to two digits, so 3 gives "Yurushito/Yurushito03.swf" and 12 gives
			// "Yurushito/Yurushito12.swf"; both branches build the same name.
			comp.SwfName = "Yurushito/Yurushito"+id.ToString("00")+".swf";
		}else{
			comp.SwfName = "Yurushito/Yurushito"+id.ToString("00")+".swf";
		}
		
		comp.MovieClassName = "Yurushito";
		if(Application.loadedLevelName == "Yurushito"){
			comp.RenderTextureHeight = 512;
			comp.RenderTextureWidth = 512;
		}else{
			comp.RenderTextureHeight = 512;
			comp.RenderTextureWidth = 512;
		}
		
		//パズルでの悠人は戦闘待機
		if(Application.loadedLevelName == "Pazzle" || Application.loadedLevelName == "Pazzle_Boss")
		{
			// The motion coroutine runs on this behaviour, not on comp, so disabling or destroying
			// this object stops it.
			StartCoroutine(comp.SetYurushitoPlayer(YurushitoData.YurushitoMotion.Battle_Wait));
		}else{//ステージでの悠人はマップ待機
			StartCoroutine(comp.SetYurushitoPlayer(YurushitoData.YurushitoMotion.Map_Wait));
		}
		if(Application.loadedLevelName == "Pazzle_Boss"){
			// Reading renderer.material gives this renderer its own material instance; 3000 is the
			// start of Unity's transparent queue.
			player.renderer.material.renderQueue = 3000;
		}else{
			player.renderer.material.renderQueue = 3000;
		}
	}

	/// <summary>
	/// Playerを変更
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void changePlayer(int id){
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		// This returns null if SetPlayer has not added the component, and the next assignment
		// would then throw.
		AddYurushitoScaleform comp = player.GetComponent<AddYurushitoScaleform>();
		
		//idの値から、適用させるswfを決定
		if(Application.loadedLevelName == "Yurushito"){
			comp.SwfName = "Yurushito/Yurushito"+id.ToString("00")+".swf";
		}else{
			comp.SwfName = "Yurushito/Yurushito"+id.ToString("00")+".swf";
		}
		comp.MovieClassName = "Yurushito";
		comp.RenderTextureHeight = 512;
		comp.RenderTextureWidth = 512;
		
		//パズルでの悠人は戦闘待機
		if(Application.loadedLevelName == "Pazzle" || Application.loadedLevelName == "Pazzle_Boss")
		{
			StartCoroutine(comp.SetYurushitoPlayer(YurushitoData.YurushitoMotion.Battle_Wait));
		}else{//ステージでの悠人はマップ歩行
			// Unlike SetPlayer, outside the puzzle scenes the character starts walking instead of
			// waiting.
			StartCoroutine(comp.SetYurushitoPlayer(YurushitoData.YurushitoMotion.Map_Walk));
		}
		//Player(悠人)のrender.material.renderqueueが違うので個別に設定
		if(Application.loadedLevelName == "Pazzle" || Application.loadedLevelName == "Pazzle_Boss"){
			// 3100 draws after queue-3000 objects in the puzzle scenes, whereas SetPlayer uses
			// 3000 in every scene.
			player.renderer.material.renderQueue = 3100;
		}else{
			player.renderer.material.renderQueue = 3000;
		}

	}

	/// <summary>
	/// 悠人の属性を返す
	/// </summary>
	public int GetYurushitoAttribute(){
		// Checks run in order, so a type matching several predicates gets the first: moon returns
		// 6, spring to winter return 1 to 4, and no match returns 5.
		if(playerShito.isMoon(playerShito.YurushitoType)){
			return 6;
		}
		if(playerShito.isSpring(playerShito.YurushitoType)){
			return 1;
		}
		if(playerShito.isSummer(playerShito.YurushitoType)){
			return 2;
		}
		if(playerShito.isAutumn(playerShito.YurushitoType)){
			return 3;
		}
		if(playerShito.isWinter(playerShito.YurushitoType)){
			return 4;
		}
		return 5;
	}
}
