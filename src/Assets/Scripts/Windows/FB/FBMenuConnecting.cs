/*
 * A window with no behaviour beyond what MenuWindow provides.
 */
using UnityEngine;

public class FBMenuConnecting : MenuWindow {

}
