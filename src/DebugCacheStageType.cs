/*
 * Stores a cached stage type and stage parameter as one asset.
 */
using UnityEngine;

public class DebugCacheStageType : ScriptableObject {
    public int CacheStageType;
    public int CacheStageParameter;
}
