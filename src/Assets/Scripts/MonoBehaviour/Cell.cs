/*
 * A board cell's row, column, out flag and three layer objects.
 */
using UnityEngine;

public class Cell
{
    public GameObject[] curObjLayers = new GameObject[3];
    public int row;
    public int column;
    public bool cellOut;
}
