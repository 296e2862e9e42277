/*
 * A bamboo chip's removal sequence. DeleteChip can put chipnext into layer 0 of the same cell,
 * then hides the "sprite" child, spawns chipexit just in front at zLayer(1)+0.05, and adds 1000
 * score. DestroyChip runs 0.2 s later. During that wait the chip stays in the round's animdelay
 * list; DestroyChip removes it from the list before destroying it.
 */
using UnityEngine;

public class ChipBamboo : MonoBehaviour
{
    public GameObject chipnext;
    private Round currentRound;
    public GameObject chipexit;

    void Start()
    {
        currentRound = Base.currentRound();
    }
    public void DeleteChip(GameObject obj)
    {
        AddDelay();
        int cell = currentRound.CellXY(this.gameObject.transform.position);
        if (chipnext != null)
        {
            currentRound.cells[cell].curObjLayers[0] = Instantiate(chipnext, this.gameObject.transform.position, Quaternion.identity);
            // The replacement takes this chip's parent, so it sits in the same hierarchy.
            currentRound.cells[cell].curObjLayers[0].transform.parent = this.gameObject.transform.parent;
        }

        Vector3 pos = new Vector3(currentRound.CellX(cell),currentRound.CellY(cell), Base.zLayer(1)+0.05f);
        Base.getChildObjectByName(this.gameObject,"sprite").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
        if (chipexit != null) Instantiate(chipexit, pos, Quaternion.identity);
        Base.hudTarget().AddScore(1000);

        Invoke("DestroyChip", 0.2f);
    }
    public void DestroyChip()
    {
        RemoveDelay();
        Destroy(this.gameObject);
    }

    public void AddDelay()
    {
        // The round is resolved here as well, because these public methods may run before Start
        // has set it.
        if (currentRound == null) currentRound = Base.currentRound();
        // The Contains check keeps a repeated call from adding the chip twice.
        if (!currentRound.animdelay.Contains(this.gameObject))
        {
            currentRound.animdelay.Add(this.gameObject);
        }
    }

    public void RemoveDelay()
    {
        if (currentRound == null) currentRound = Base.currentRound();
        currentRound.animdelay.Remove(this.gameObject);
    }


}
