/*
 * MoveStart shows the dialog on the scene's ClearResultDialog clone, Landing forwards to
 * Result.instance, and MoveEnd does nothing.
 */
using UnityEngine;

public class ShowResult : MonoBehaviour
{

    private void MoveStart(){
        GameObject.Find("ClearResultDialog(Clone)").GetComponent<ClearResult>().ShowDialog();
    }
    private void Landing()
    {
        Result.instance.Landing();
    }
    private void MoveEnd() { }
}
