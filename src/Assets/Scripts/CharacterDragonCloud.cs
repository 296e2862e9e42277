/*
 * Runs a boss dragon's displayed state and its chip attacks. CreateDragon sets the dragon's life
 * from the target HUD's remaining task count and copies the round's scripted and random throw
 * lists. CheckState then picks which dragon prefab to show from the stun counter, the throw
 * countdown and the remaining life fraction. DragonHit takes one throw and flies each of its chips
 * from the hero's position to a random bonus cell, storing the chip in that cell's layer when it
 * lands. The shown prefab is a child of this object, and its state is read back from the clone's
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterDragonCloud : MonoBehaviour
{
    public GameObject dragon_idle;
    public GameObject dragon_stomp;
    public GameObject dragon_stun;
    public GameObject dragon_hit;
    public GameObject dragon_rage;
    public GameObject dragon_surprise;

    public GameObject blast_particle;
    private GameObject dragon_cur;
    private Round currentRound;
    private HudMoves hudmoves;
    private HudTarget hudtarget;
    [System.NonSerialized]
    public int lifeCount; //количество жизни дракона
    [System.NonSerialized]
    public int lifeCur; //текущая жизнь дракона
    [System.NonSerialized]
    public int lifeDiffCount; //количество убавленных жизней дракона
    private const int StunCount = 3; //количество оглушений в раунде
    private const int ThrowCount = 4; //каждые ThrowCount ходов проверять нужно бросать чипы или нет

    private int stunCount; //количество оставшихся оглушений
    private int throwCount; //количество сколько еще можно не сбрасывать чипы

    private Vector3 dragonpos;
    private string dragon_before_surprise_str;
    private GameObject dragon_before_surprise;

    /// <summary>
    /// Scripted throws are taken from the front and removed; random throws are never removed, so
    /// they can be picked again and again.
    /// </summary>
    private List<BossThrow> bossthrowsset = new List<BossThrow>(); //набор брошеных чипов первый ход уровня и только один раз
    private List<BossThrow> bossthrowsrand = new List<BossThrow>(); //случайные чипы дракона
    public float lifeperc; //процент жизни (от 0 до 1)

    /// <summary>
    /// Cells chosen by the current DragonHit, in chip order; each landing callback looks up its own
    /// cell here by chip index.
    /// </summary>
    private List<int> cells = new List<int>( ); //ячейки

    private void Start()
    {
        // CreateDragon reads hudtarget and currentRound, so it must run after this Start.
        currentRound = Base.currentRound();
        hudmoves = Base.hudMoves();
        hudtarget = Base.hudTarget();       
    }



    public void CreateDragon() //создать дракона
    {
        // A zero here makes the float divisions in CheckLifePerc and CheckState give NaN or
        // infinity rather than throwing.
        lifeCount = hudtarget.GetTasksCountDiff();
        lifeCur = lifeCount;
        throwCount = ThrowCount;

        if (!CurStateDragon("dragon_idle"))
        {
            CreateDragonCloud(dragon_idle);
        }

        // These lists are appended to, not replaced, so they keep whatever they already held.
        foreach(BossThrow b in currentRound.bossThrowsSet)
        {
            bossthrowsset.Add(b);
        }
        foreach (BossThrow b in currentRound.bossThrowsRand)
        {
            bossthrowsrand.Add(b);
        }
    }

    public void CheckLifePerc()
    {
       // Example: lifeCur 2 of lifeCount 6 gives 0.333, just above the 0.33 stomp limit; 1 of 6
       // gives 0.167, which shows the stomp prefab.
       lifeperc = lifeCur * 1.0f / lifeCount;
    }

    public void CheckState(bool backstate)//проверить на какое событие срабатывать
    {
        CheckLifePerc();

        // More than a tenth of total life lost since the last counted check stuns the dragon and
        // restarts the throw countdown. Example: lifeCount 20 and 3 lost gives 0.15, so it stuns;
        // 2 lost gives exactly 0.1, so it does not.
        if (lifeDiffCount * 1.0f / lifeCount > 0.1f)
        {
            stunCount = StunCount;
            throwCount = ThrowCount;
        }

        // A stun takes priority over every attack and life state below.
        if (stunCount != 0)
        {
            if (!CurStateDragon("dragon_stun"))
            {
                CreateDragonCloud(dragon_stun);
            }
        }
        else  //не оглушен, возможно нужно атаковать
        {
            // throwCount 1 shows the warning rage, 0 shows the hit. Trace from CreateDragon (4):
            // counted checks see 4, 3 and 2 and show life states; the 4th sees 1 and shows rage;
            // the 5th sees 0 and shows the hit.
            if (throwCount == 1 && (bossthrowsset.Count > 0 || bossthrowsrand.Count > 0)) //скоро атакует
            {
                if (!CurStateDragon("dragon_rage"))
                {
                    if (!backstate) Base.playSound(GameObject.Find("sound_bossrage"));
                    CreateDragonCloud(dragon_rage);
                }
            }
            else if (throwCount == 0 && (bossthrowsset.Count > 0 || bossthrowsrand.Count > 0)) //активная атака, дракон готов бросать
            {
                // When returning from a surprise, rage is restored only if the dragon was raging
                // before it; otherwise nothing is swapped here.
                if (backstate)
                {
                    if (!CurStateDragon("dragon_rage") && dragon_before_surprise_str == "dragon_rage")
                    {
                        CreateDragonCloud(dragon_rage);
                    }
                }
                else if(!CurStateDragon("dragon_hit"))
                {
                    CreateDragonCloud(dragon_hit);
                    Base.playSound(GameObject.Find("sound_bosshit"));
                }
            }
            else if (lifeperc<=0.33f && lifeperc >= 0.01f)
            {
                if (!CurStateDragon("dragon_stomp"))
                {
                    if (!backstate) Base.playSound(GameObject.Find("sound_bossstomp"));
                    CreateDragonCloud(dragon_stomp);
                }
            }
            else if (lifeperc < 0.01f)
            {
                if (!CurStateDragon("dragon_stun"))
                {
                    CreateDragonCloud(dragon_stun);
                }
            }
            else
            {
                if (!CurStateDragon("dragon_idle"))
                {
                    CreateDragonCloud(dragon_idle);
                }
            }
        }

        // Counters move only on counted checks; backstate calls redraw the dragon without using up
        // a turn or playing sounds.
        if (!backstate)
        {
            lifeDiffCount = 0;
            // A stun set to 3 is decremented in the same call, so it is shown on this call and the
            // next two. The call that brings it to 0 also decrements throwCount, so after a stun
            // the countdown resumes from 3.
            if (stunCount > 0) stunCount--;
            if (stunCount == 0)
            {
                if (bossthrowsset.Count > 0 || bossthrowsrand.Count > 0)
                {
                    throwCount--;
                }
            }
        }
    }

    public void AddLifeDiffCount(int count)
    {
        // Damage builds up here until the next counted CheckState clears it.
        lifeDiffCount += count;
    }
    
    public void DragonHit()
    {

            // This needs at least one throw in one of the lists. CheckState shows the hit prefab
            // only when one of them is non-empty.
            BossThrow bossthrow;

            if (bossthrowsset.Count > 0)
            {
            bossthrow = bossthrowsset[0];
                bossthrowsset.RemoveAt(0);
            }
            else
            {
                // The integer Random.Range excludes its upper bound, so pick falls in 0..Count-1.
                int pick = Random.Range(0, bossthrowsrand.Count); 
                bossthrow = bossthrowsrand[pick];
            }

            int cell = -1;
            cells.Clear();

            for (int i = 0; i < bossthrow.chips.Length; i ++)
            {
                GameObject chip = bossthrow.chips[i];
                // If ExistFreeCellBonus returns false for the cells already taken, this chip is
                // skipped, so a throw can place fewer chips than it holds.
                if (Base.currentRound().ExistFreeCellBonus(cells))
                {
                    cell = currentRound.RandomCellBonus();
                    // Re-rolls so that no two chips of one throw land in the same cell.
                    while(cells.Contains(cell))
                    {
                        cell = currentRound.RandomCellBonus();
                    }
                    cells.Add(cell);
                    float x = currentRound.CellWorldPosX(cell);
                    float y = currentRound.CellWorldPosY(cell);
                    float z = 0f;
                    int layer = 0;
                    // Hard chips go into layer 1 and the rest into layer 2. Their flight z is
                    // zLayer(layer + 1), which matches the z reset on landing.
                    if (chip.GetComponent<ChipBehaviour>().typeChip == TypeChip.ChipHard)
                    {
                        z = Base.zLayer(2);
                        layer = 1;
                    }
                    else
                    {
                        z = Base.zLayer(3);
                        layer = 2;
                    }
                    Vector3 heropos = hudmoves.CharacterPosition();
                    // The chip is parented to a transporter that starts at the hero's position, so
                    // moving the transporter carries the chip.
                    Vector3 transporterpos = new Vector3(heropos.x, heropos.y, Base.zLayer(4));
                    GameObject transporter = GameObject.Instantiate(Base.gameController().transporter, transporterpos, Quaternion.identity);
                    GameObject thrown = GameObject.Instantiate(chip, transporterpos, Quaternion.identity);
                    thrown.transform.parent = transporter.transform;
                    // A for-loop variable is shared by all iterations, so a lambda capturing i
                    // would see its final value. Storing the index on each transporter gives every
                    // callback its own index.
                    transporter.GetComponent<Transporter>().param1 = i;
                    transporter.GetComponent<Transporter>().param2 = layer;
                    transporter.GetComponent<Transporter>().MoveTo(new Vector3(x, y, z), () => {
                        int throwIndex = transporter.GetComponent<Transporter>().param1;
                        int lay = transporter.GetComponent<Transporter>().param2;
                        thrown.transform.parent = currentRound.transform;
                        // On landing, an existing layer-1 object in the target cell is destroyed
                        // before being replaced; a layer-2 reference is just overwritten.
                        GameObject chipcur = currentRound.cells[cells[throwIndex]].curObjLayers[lay];
                        if (lay == 1 && chipcur != null)
                        {
                            GameObject.Destroy(chipcur);
                        }
                        currentRound.cells[cells[throwIndex]].curObjLayers[lay] = thrown;
                        thrown.transform.position = new Vector3(thrown.transform.position.x, thrown.transform.position.y, Base.zLayer(lay + 1));
                    });
                }                
            }
            // Each hit restarts the countdown to the next attack.
            throwCount = ThrowCount;
    }

    public void DragonHitEnd()
    {
        // The end of a hit counts as a normal check, so sounds play and counters advance.
        CheckState(false);
    }

    public void DragonSurprise()
    {
        // A surprise is skipped while stunned or already surprised. The previous state name is
        // kept so that DragonSurpriseEnd can bring rage back.
        if (!CurStateDragon("dragon_surprise") && !CurStateDragon("dragon_stun"))
        {
            dragon_before_surprise_str = CurStateDragonStr();
            Base.playSound(GameObject.Find("sound_bossbawl"));
            CreateDragonCloud(dragon_surprise);
        }
    }

    public void DragonSurpriseEnd()
    {
        // Redraws after a surprise without advancing stun or throw counters.
        CheckState(true);
    }

    private bool CurStateDragon(string state)
    {
        if (dragon_cur != null && dragon_cur.name.Contains(state))
        {
            return true;
        }
        return false;
    }
    private string CurStateDragonStr()
    {
        // Returns an empty string when nothing is shown or the name matches none of the six
        // states.
        if (dragon_cur != null)
        {
            if (dragon_cur.name.Contains("dragon_idle"))
            {
                return "dragon_idle";
            }
            else if (dragon_cur.name.Contains("dragon_stomp"))
            {
                return "dragon_stomp";
            }
            else if (dragon_cur.name.Contains("dragon_stun"))
            {
                return "dragon_stun";
            }
            else if (dragon_cur.name.Contains("dragon_rage"))
            {
                return "dragon_rage";
            }
            else if (dragon_cur.name.Contains("dragon_hit"))
            {
                return "dragon_hit";
            }
            else if (dragon_cur.name.Contains("dragon_surprise"))
            {
                return "dragon_surprise";
            }
        }
        return string.Empty;
    }

    private void CreateDragonCloud(GameObject dragonprefab)
    {
        DeleteDragon();
        // The instance sits at this object's position and is parented to it, so it follows it.
        dragon_cur = Instantiate(dragonprefab, this.gameObject.transform.position, Quaternion.identity);
        dragon_cur.transform.parent = this.gameObject.transform;
    }
    public void DeleteDragon()
    {
        if (dragon_cur != null)
        {
            Destroy(dragon_cur);
        }
    }
}
