/*
 * Runs queued coroutines one after another, in the order they were added, on this MonoBehaviour.
 * Each Add starts Execute, but isExecuting lets only one loop run at a time. Later calls return at
 * once, and their coroutines are picked up by the running loop, which rechecks the queue after
 * each one finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SequentialCoroutiner : MonoBehaviour
{
    private bool isExecuting;
    [SerializeField]
    private int _count;
    private List<System.Collections.IEnumerator> _coroutines = new List<System.Collections.IEnumerator>();

    public void Add(System.Collections.IEnumerator newCoroutine)
    {
        _coroutines.Add(newCoroutine);
        _count = _coroutines.Count;
        StartCoroutine(Execute());
    }

    public int Count()
    {
        return _coroutines.Count;
    }

    System.Collections.IEnumerator Execute()
    {
        if (!isExecuting && _coroutines.Count != 0)
        {
            isExecuting = true;
            while (_coroutines.Count != 0)
            {
                yield return StartCoroutine(_coroutines[0]);
                // The finished coroutine is still at the front, so this removes it.
                _coroutines.Remove(_coroutines[0]);
                _count = _coroutines.Count;
            }
            isExecuting = false;
        }
    }

}
