/*
 * Caches the screen size the first time either dimension is read. Later reads return the cached
 * values, so resolution changes after that point are not reflected. Singleton<Resolution> supplies
 * the shared instance.
 */
using UnityEngine;

public class Resolution : Singleton<Resolution>
{
    public int ScreenWidth
    {
        get
        {
            if (!isInit)
            {
                Initialize();
            }
            return _width;
        }
        private set
        {
            _width = value;
        }
    }

    public int ScreenHeight
    {
        get
        {
            if (!isInit)
            {
                Initialize();
            }
            return _height;
        }
        private set
        {
            _height = value;
        }
    }

    private bool isInit = false;
    private int _width;
    private int _height;

    private void Initialize()
    {
        _width = Screen.width;
        _height = Screen.height;
        isInit = true;
    }
}
