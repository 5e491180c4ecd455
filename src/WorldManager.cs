/*
 * Sets up the stage buttons of one world map from a WorldInformation. Entry i of StageID
 * configures the object stagePrefabs[i]: it renames it, sizes and animates non-boss stages, shows
 * quest-clear markers from TestGlobalData and enables touch up to the next unplayed stage. Each
 * object's click is then wired to MapManager's StageClick, with the object passed as the
 * parameter.
 */
using UnityEngine;

public class WorldManager : MonoBehaviour
{
    [SerializeField]
    private GameObject[] stagePrefabs;

    public void CreateContents(MapManager.WorldInformation worldData, MapManager mapManager)
    {
        // Ends one past the index of the last cleared stage. For IDs 11, 12, 13 with MaxStageID
        // 12, it ends at 2.
        int lastClearIndex = 0;
        for (int i = 0; i < worldData.StageID.Length; i++)
        {
            // The object is changed directly, so stagePrefabs must have at least as many entries
            // as StageID.
            GameObject stagePrefab = stagePrefabs[i];
            stagePrefab.name = worldData.StageID[i].ToString();

            Animator stageAnim = null;
			
            //ボスマーク以外の場合アニメーションさせる
            if (worldData.StageID[i] % 10 != 0)
            {
                var image = stagePrefab.GetComponent<UI2DSprite>();
                image.SetDimensions(106, 84);
                stageAnim = stagePrefab.GetComponent<Animator>();
                stageAnim.SetInteger("Motion", (int) MapManager.StageMotion.ClearBefore_Normal);
            }

            var questClear = stagePrefab.transform.FindChild("QuestClear").gameObject;
            if (Singleton<TestGlobalData>.Instance.IsQuestClear.ContainsKey(worldData.StageID[i].ToString()))
            {
                // Child j of "QuestClear" is shown when flag j is true, so the flag array must not
                // be longer than the number of children.
                for (int j = 0; j < Singleton<TestGlobalData>.Instance.IsQuestClear[worldData.StageID[i].ToString()].Length; j++)
                {
                    questClear.transform.GetChild(j).gameObject.SetActive(Singleton<TestGlobalData>.Instance.IsQuestClear[worldData.StageID[i].ToString()][j]);
                }
            }

            //現在のステージまでのクリアしているステージ数
            if (worldData.StageID[i] <= Singleton<TestGlobalData>.Instance.MaxStageID)
            {

                // stageAnim was only set for these same non-boss IDs, in the block above.
                if (worldData.StageID[i] % 10 != 0)
                {
                    var image = stagePrefab.GetComponent<UI2DSprite>();
                    image.SetDimensions(116, 96);
                    stageAnim.SetInteger("Motion", (int) MapManager.StageMotion.ClearAfter_Normal);
                }
                lastClearIndex = i + 1;
            }


            //クリア済みかその次のステージならタッチできるように
            if (worldData.StageID[i] <= Singleton<TestGlobalData>.Instance.MaxStageID + 1)
            {
                stagePrefab.GetComponent<BoxCollider2D>().enabled = true;
            }

            //イベントトリガーを追加
            stagePrefab.GetComponent<UIEventTrigger>().onClick.Clear();
            EventDelegate eventDelegate = new EventDelegate(mapManager, "StageClick");
            // The first parameter of StageClick receives the clicked stage object.
            eventDelegate.parameters[0].obj = stagePrefab;
            stagePrefab.GetComponent<UIEventTrigger>().onClick.Add(eventDelegate);
        }
    }

    private GameObject GetBackgroundAnimationPrefab(int type)
    {
        // d3 pads the number to three digits: type 7 loads "BackgroundAnimation007".
        string path = string.Format("Map/Prefabs/BackgroundAnimations/BackgroundAnimation{0:d3}", type);

        GameObject prefab = (GameObject)Resources.Load(path, typeof(GameObject));

        return prefab;
    }
}
