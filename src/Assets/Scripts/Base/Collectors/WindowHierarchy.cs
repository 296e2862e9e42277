/*
 * Keeps a stack of open menu windows together with the game phases that were active before each
 * one opened. Add pushes a new entry, whose constructor switches Base.GamePhase and
 * Base.SubGamePhase to the new values while recording the old ones, and before that calls Disable
 * on the previous top entry. CloseLast pops the top entry, restores the phases it recorded and
 * calls Enable on the new top. Contains and Deduct find entries by GameObject reference, and
 * Deduct removes matches without touching phases.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowHierarchy
{
    private List<WindowHierarchyComponnent> _windowHierarchy = new List<WindowHierarchyComponnent>();

    public void Add(GameObject menuGameObj, Phases phase, SubPhases subPhase = SubPhases.None)
    {
        if (_windowHierarchy.Count == 0) _windowHierarchy.Add(new WindowHierarchyComponnent(menuGameObj, phase, subPhase));
        else
        {
            // If disabling the previous top entry throws, that entry is dropped instead, and the
            // new window is still pushed.
            try
            { _windowHierarchy[_windowHierarchy.Count - 1].Disable(); }
            catch
            { _windowHierarchy.RemoveAt(_windowHierarchy.Count - 1); }
            _windowHierarchy.Add(new WindowHierarchyComponnent(menuGameObj, phase, subPhase));
        }
    }

    /// <summary>
    /// Возвращает в активацию предыдущее окно
    /// </summary>
    public void CloseLast()
    {
        int currentCount = _windowHierarchy.Count;

        // On an empty stack nothing changes, phases included.
        if (currentCount != 0)
        {
            // Example with stack [A, B]: the phases recorded when B opened come back, B is
            // removed, then A at index 0 is moved back with Enable.
            Base.GamePhase = _windowHierarchy[currentCount - 1]._PrevPhase;
            Base.SubGamePhase = _windowHierarchy[currentCount - 1]._PrevSubPhase;

            _windowHierarchy.Remove(_windowHierarchy[currentCount - 1]);
            if (currentCount - 1 > 0)
                try
                { _windowHierarchy[currentCount - 2].Enable(); }
                catch
                { _windowHierarchy.RemoveAt(currentCount - 2); }
        }
    }

    public bool Contains(GameObject obj)
    {
        if (_windowHierarchy.Count > 0)
            for (int i = 0; i < _windowHierarchy.Count; i++)
            {
                if (_windowHierarchy[i]._MenuGameObj == obj) return true;
            }
        return false;
    }

    public void Deduct(GameObject G_objToDeduct)
    {
        if (_windowHierarchy.Count > 0)
            for (int i = 0; i < _windowHierarchy.Count; i++)
                if (_windowHierarchy[i]._MenuGameObj == G_objToDeduct) _windowHierarchy.RemoveAt(i--);
    }

    public override string ToString()
    {
        string result = "\t\t/////////////WindowHierarchy/////////////\n\n";
        foreach (WindowHierarchyComponnent whc in _windowHierarchy)
        {
            result += "///////////////\n" + whc.ToString() + "///////////////";
        }
        return result;
    }
}

public class WindowHierarchyComponnent
{
    public GameObject _MenuGameObj;

    public Phases _PrevPhase;
    public Phases _Phase;

    public SubPhases _SubPhase;
    public SubPhases _PrevSubPhase;

    private MenuWindow _menuWindow;

    /// <summary>
    /// Constructing an entry has a side effect: it saves the current global phase and subphase as
    /// the previous ones and switches both to the given values.
    /// </summary>
    public WindowHierarchyComponnent(GameObject menuGameObj = null, Phases phase = Phases.None, SubPhases subPhase = SubPhases.None)
    {
        _MenuGameObj = menuGameObj;
        _PrevPhase = Base.GamePhase;
        _Phase = phase;
        Base.GamePhase = phase;

        _PrevSubPhase = Base.SubGamePhase;
        _SubPhase = subPhase;
        Base.SubGamePhase = subPhase;
    }

    /// <summary>
    /// Enable and Disable shift the window by one unit along z in opposite directions, so each
    /// Disable is undone by one Enable.
    /// </summary>
    public void Enable()
    {
        _MenuGameObj.transform.position = new Vector3(
            _MenuGameObj.transform.position.x, 
            _MenuGameObj.transform.position.y,
            _MenuGameObj.transform.position.z - 1f);
    }

    public void Disable()
    {
        _MenuGameObj.transform.position = new Vector3(
            _MenuGameObj.transform.position.x,
            _MenuGameObj.transform.position.y,
            _MenuGameObj.transform.position.z + 1f);
    }

    private MenuWindow GetMenuWindowScript()
    {
        if (_menuWindow == null) _menuWindow = _MenuGameObj.GetComponent<MenuWindow>();
        return _menuWindow;
    }

    public override string ToString()
    {
        string result = string.Empty;

        result += "MenuGameObj: " + _MenuGameObj.name + "\n";

        result += "PrevPhase: " + _PrevPhase.ToString() + "\n";

        result += "PrevSubPhase: " + _PrevSubPhase.ToString() + "\n";

        result += "Phase: " + _Phase.ToString() + "\n";

        result += "SubPhase: " + _SubPhase.ToString() + "\n";
        return result;
    }
}
