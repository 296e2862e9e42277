/*
 * Extends UserList with the public string fields FBidLife and FBidKey, and adds no behavior.
 */
using UnityEngine;
using Facebook.Unity;

public class SocialNetworkController : UserList
{
    public string FBidLife;
    public string FBidKey;
}
