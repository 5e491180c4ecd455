/*
 * Keeps at most one shop dialog open. OpenDialog loads the ShopDialog prefab, sets up the scene's
 * ShopDialogEventHandler and registers itself as its callback; the OnNotify methods pass its
 * events to the caller's object with SendMessage. CloseDialog destroys the instance and clears
 * openflag so a new dialog can open.
 */
using UnityEngine;

public class ShopDialog : SingletonMonoBehaviour<ShopDialog> {
    private GameObject _prefab;
    private GameObject _callbackObject;
    private GameObject _camera;
    public bool openflag = false;
	
	public void OpenDialog(GameObject callbackObject) {
        if(openflag) {
            return;
        }
        openflag = true;
        _callbackObject = callbackObject;
        _prefab = (GameObject)Instantiate(Resources.Load("ShopDialog/ShopDialog"));

        // Set execute method
        GameObject obj = GameObject.Find("ShopEventHandler");
        ShopDialogEventHandler handler = obj.GetComponent<ShopDialogEventHandler>();
        // The delete-banner option is enabled only while the owned DELETE_BANNER count is 0 or
        // less.
        if(Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.DELETE_BANNER) > 0) {
            handler.EnableDeleteBanner(false);
        }
        else {
            handler.EnableDeleteBanner(true);
        }
        
        handler._callbackObject = this;
        
        handler.StartOpenEffect();
        
	}
    /*
     * ダイアログ削除
     */
    public void CloseDialog() {
        Destroy(_prefab);
        openflag = false;
        _prefab = null;
    }
    
    /*
     * コールバック出口
     */
    public void OnNotifyBuyItem(string itemName) {
        _callbackObject.SendMessage("OnNotifyBuyItem", itemName);
    }
    
    // ショップ終了
    public void OnNotifyShopDialogClose () {
        _callbackObject.SendMessage("OnNotifyShopDialogClose");
    }
    
    // ビュー終了
    public void OnNotifyCloseEffectIsFin () {
        // The caller is notified first; CloseDialog then resets openflag so OpenDialog works
        // again.
        _callbackObject.SendMessage("OnNotifyCloseEffectIsFin");
        CloseDialog();
    }
    
    

}
