/*
 * Bundles a confirm window kind, success and failure callbacks, and a coin count.
 */
using System;
using UnityEngine;

public struct AdsComunicator
{
    public ConfirmWindow WindowType;
    public Action SuccessFunc;
    public Action FailureFunc;
    public int CoinsCountToDouble;
}
