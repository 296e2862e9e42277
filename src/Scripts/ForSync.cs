/*
 * Holds an action and a flag for whether it has run; by default, the action does nothing.
 */
using System;

public class ForSync
{
    public bool IsMethodAccomplish;
    public Action Method;

    public ForSync()
    {
        IsMethodAccomplish = false;
        Method = delegate { };
    }

    public ForSync(Action method)
    {
        IsMethodAccomplish = false;
        Method = method;
    }
}
