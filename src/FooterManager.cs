/*
 * Runs the footer's navigation between screens. ButtonPush finds the pressed button's position in
 * buttonObject and filters the press by tutorial mode and IsPush. It then clears pending effects
 * on the dialog tied to that button and asks SceneLoadManager to load the scene named after the
 * button. selectedItem holds the index of the current screen, so pressing the button for that
 * screen again does nothing, and InitFooter or SetFooter can reset it from outside. Start and
 * OnLevelWasLoaded disable the component in puzzle scenes, which makes ButtonPush return at once,
 * and Update places the footer and switches the tutorial hint objects every frame.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// フッターマネージャー
/// フッターのボタンのページ切り替え処理全般
/// </summary>
public class FooterManager : SingletonMonoBehaviour<FooterManager>
{
	[SerializeField]
	private List<GameObject> buttonObject;					// 本当はイベントだけどゲーム開発が間に合わないと言われるのが目に見えているのでイベントは無い（現状フッターボタン6つ画像用セットあり）
	[SerializeField]
	private GameObject MapHint;
	
	[SerializeField]
	private GameObject YurushitoHint;

	private string[] unSelectedSprite;
	private string[] selectedSprite;

	/// <summary>
	/// Index in buttonObject of the screen in view; Start and InitFooter set it to 0, so the first
	/// button counts as already selected.
	/// </summary>
	private int selectedItem;
	/// <summary>
	/// Local Y of the footer, chosen once in Start: 20 when an advertisement is shown, -33 when
	/// not.
	/// </summary>
	private float PosY;
	/// <summary>
	/// Shared input gate: ButtonPush here and the header's life and star taps all return early
	/// while it is false.
	/// </summary>
	public bool IsPush = true;
	private GameObject camera;
	private float timer;
	private int _disableRenderQueue = 3000;
	
	// Use this for initialization
	void Start()
	{
		//Footerのサイズ初期化
		if (Application.loadedLevelName == "Pazzle" || Application.loadedLevelName == "Pazzle_Boss") {
			// Because this component is disabled here, ButtonPush ignores every press in the
			// puzzle scenes.
			this.enabled = false;
			return;
		}
		selectedSprite = new string[buttonObject.Count];
		unSelectedSprite = new string[buttonObject.Count];


		if (AdvertisementManager.Instance.isAdvertisement)
		{
			PosY = 20.0f;
		}
		else
		{
			PosY = -33.0f;
		}

		//ボタンが何番目のボタンなのかを知るために必要
		for (int i = 0; i < buttonObject.Count; i++)
		{
		}

		//選択中のレベル番号を自身の保持しておく物を初期化
		selectedItem = 0;
	}

	// The footer lives on from the Map, so each scene load applies Start's puzzle-scene rule again.
	void OnLevelWasLoaded(int level)
	{
		this.enabled = Application.loadedLevelName != "Pazzle" && Application.loadedLevelName != "Pazzle_Boss";
	}
    
	// Update is called once per frame
	void Update()
	{
		//クライアントの広告表示に応じて
		//Footerの位置を変える
		if (AdvertisementManager.Instance.isAdvertisement)
		{
			gameObject.transform.localPosition = new Vector3(0.0f, PosY, 0.0f);
		}
		else
		{
			gameObject.transform.localPosition = new Vector3(0.0f, PosY, 0.0f);
		}

		// The map hint is active only while the tutorial waits in GO_MAP_END, and it is hidden in
		// every other mode.
		if (TutorialController.mymode == TutorialController.Tutorialmode.GO_MAP_END) {
			if (MapHint != null) {
				MapHint.SetActive (true);
			}
		} else {
			if (MapHint != null) {
				if (MapHint.activeSelf) {
					MapHint.SetActive (false);
				}
			}
		}
		
		if (TutorialController.mymode == TutorialController.Tutorialmode.GO_YURUSHITO_END) {
			YurushitoHint.SetActive (true);
		} else {
			if (YurushitoHint.activeSelf) {
				YurushitoHint.SetActive (false);
			}
		}
	}
    
	/// <summary>
	/// ボタンが押された時点までのイベントと
	/// 現在のページが見ているページと
	/// 違うかを確認して実行する処理
	/// </summary>
	/// <param name="obj">このメソッドのイベントに使用したボタンのゲームオブジェクト</param>
	public void ButtonPush(GameObject obj)
	{
		if (!this.enabled) {
			return;
		}
		// Until the tutorial ends, only Map and Yurushito get through, and each only in its own
		// step. For example, in GO_MAP_END a Yurushito press returns here, while a Map press
		// passes this check and the check below.
		if (obj.name == "Yurushito") {
			if (TutorialController.mymode != TutorialController.Tutorialmode.TUTORIAL_END) {
				if (TutorialController.mymode != TutorialController.Tutorialmode.GO_YURUSHITO_END) {
					return;
				}
			}
		}
		
		if (obj.name == "Map") {
			if (TutorialController.mymode != TutorialController.Tutorialmode.TUTORIAL_END) {
				if (TutorialController.mymode != TutorialController.Tutorialmode.GO_MAP_END) {
					return;
				}
			}
		}
		
		if (TutorialController.mymode != TutorialController.Tutorialmode.TUTORIAL_END) {
			if(obj.name != "Map"){
				if(obj.name != "Yurushito"){
					return;
				}
			}
		}
		//押させていいか？
		if (!IsPush)	//黄信号
		{
			return;
		}

		//現在選んでいるレベルを調べる
		int newindex = buttonObject.FindIndex(delegate (GameObject button) { return button == obj; });

		//調べたレベルが自分が持っている値と同じなら
		if (selectedItem == newindex)
		{
			//スッと抜ける
			return;
		}
		//違っていたら処理を続ける
		// LoginBonus演出の終了通知を防止
		if (obj.name == "Map") {
			if (LoginBonusBack.instance != null) {
				LoginBonusBack.instance.ClearMovie ();
			}
			if(PostDialog.instance != null){
				PostDialog.instance.ClearMovie ();
			}
			if(Halo.instance != null){
				Halo.instance.ClearMovie ();
			}
			if(NoLifeDialog.instance != null){
				NoLifeDialog.instance.ClearMovie ();
			}
		}

		if(obj.name == "Yurushito"){
			if(AlbumDialog.instance != null){
				AlbumDialog.instance.ClearMovie ();
			}
		}

		if(obj.name == "Shop"){
			if(CoinDialog.instance != null){
				CoinDialog.instance.ClearMovie ();
			}
		}

		if (obj.name == "Menu") {
			if (MenuDialogs.instance != null) {
				MenuDialogs.instance.ClearMovie ();
			}
		}

		//ボタンが押されているのかを確認し
		//　押されるとSceneLoadManagerを初期化し状態を遷移して
		//　押したタイミングで対応したレベルに対応した値をSceneLoadManagerに与え
		//　遷移を開始。
		SceneLoadManager.Instance.LoadStart(buttonObject[newindex].name, SceneLoadManager.AnimMode.Normal);

		//遷移済みの物を遷移前の物と置き換え
		// selectedItem must track the screen being loaded so that pressing the same button again
		// does nothing; SetFooter and InitFooter reset it from outside.
		selectedItem = newindex;
	}

	//初期化一つ目が最初
	public void InitFooter ()
	{
		selectedItem = 0;
	}

	//インデックス番号と選択されたボタンを先にセットをしておく
	public void SetFooter (int index)
	{
		selectedItem = index;
	}
}
