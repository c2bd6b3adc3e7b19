/*
 * Looks up windows by WindowType: the enum's integer value indexes the windows array, so the array
 * order must match the enum and each entry needs a WindowsBase component. Show and Hide pass the
 * call on to that window.
 */
using UnityEngine;
/// <summary>
/// UI管理类
/// </summary>
public class WindowsManager : Singleton<WindowsManager>
{
    /// <summary>
    /// 所有的UI面板
    /// </summary>
    public Transform[] windows;

    public void Show(WindowType type,System.Action CallBack=null)
    {
        windows[(int)type].GetComponent<WindowsBase>().Show(CallBack);
    }

    public void Hide(WindowType type,System.Action CallBack=null)
    {
        windows[(int)type].GetComponent<WindowsBase>().Hide(CallBack);
    }

    public WindowsBase GetWindow(WindowType type)
    {
        return windows[(int)type].GetComponent<WindowsBase>();
    }
    /// <summary>
    /// 获取指定类型的组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="type">UI面板类型</param>
    /// <returns></returns>
    public T getWindowByType<T>(WindowType type) where T : WindowsBase
    {
        // Returns the window's component of type T, or null when it has none.
        var window = GetWindow(type).GetComponent<T>();
        if (window != null)
        {
            return window;
        }
        return null;
    }
}
