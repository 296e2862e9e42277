/*
 * Gives the rest of the game one component to talk to for any chip, whatever its kind. Each
 * property or method checks the typeChip field and forwards to the matching concrete chip
 * component on the same GameObject, which is fetched anew with GetComponent on every call. For
 * kinds a member does not cover, getters return a fixed fallback (null, 0, -1, false or 0.0f), and
 * setters and methods do nothing. So typeChip must agree with the component actually attached, or
 * GetComponent finds nothing to forward to. Start must run before MoveContains, because it caches
 * the Round that MoveContains uses to turn the chip's position into a cell and to walk the board's
 * cells.
 */
using UnityEngine;

public class ChipBehaviour : MonoBehaviour {
    /// <summary>
    /// Selects the sibling component every member forwards to. The branches are separate ifs rather
    /// than else-ifs, but since this holds one value, at most one branch matches per call.
    /// </summary>
    public TypeChip typeChip;
    /// <summary>
    /// Filled in Start rather than in the Inspector; NonSerialized keeps Unity from saving or
    /// showing it, so an editor value is not kept.
    /// </summary>
    [System.NonSerialized]
    public  Round currentRound;
    [System.NonSerialized]
    public  GameObject currentRoundObj;

    /// <summary>
    /// Caches the Round of the first object tagged round. If no such object exists,
    /// FindGameObjectWithTag returns null and the GetComponent call on it cannot succeed, so a
    /// round object must exist before chips start.
    /// </summary>
    public void Start(){
       currentRoundObj = GameObject.FindGameObjectWithTag("round");
       currentRound = currentRoundObj.GetComponent<Round >();
    }
   /// <summary>
   /// Reads the concrete chip's moveAfter reference. Kinds outside the eight listed, such as
   /// ChipCannon or ChipStone, yield null.
   /// </summary>
   public GameObject MoveAfter{
       get{
         if(typeChip == TypeChip.ChipSimple){
             return GetComponent<ChipSimple>().moveAfter;
         }
         if(typeChip == TypeChip.ChipWrap){
             return GetComponent<ChipWrap>().moveAfter;
         }
         if(typeChip == TypeChip.ChipBomb){
             return GetComponent<ChipBomb>().moveAfter;
         }
         if(typeChip == TypeChip.ChipHDin){
             return GetComponent<ChipHDin>().moveAfter;
         }
         if(typeChip == TypeChip.ChipVDin){
             return GetComponent<ChipVDin>().moveAfter;
         }
         if(typeChip == TypeChip.ChipSandwich){
             return GetComponent<ChipSandwich>().moveAfter;
         }
         if(typeChip == TypeChip.ChipCrystal){
             return GetComponent<ChipCrystal>().moveAfter;
         }
         if(typeChip == TypeChip.ChipBottle){
             return GetComponent<ChipBottle>().moveAfter;
         }
         
         return null;
       }
       // The link is written only when the target is non-null, is not this chip, and has a
       // strictly lower MoveOrder at that moment. Example: with this order 5, a target of order 3
       // is stored, while a target of order 5 or 7 leaves the old link in place. Passing null is
       // ignored, so this setter never clears a link.
       set{
         // Read once up front through this object's ChipBehaviour. For unlisted kinds it is 0, but
         // no branch below then matches, so nothing is stored.
         int thisMoveOrder = GetComponent<ChipBehaviour>().MoveOrder;
         if(typeChip == TypeChip.ChipSimple && value != gameObject && value != null){
             // The target must carry a ChipBehaviour of its own, since its order is read through
             // it.
             int otherMoveOrder = value.GetComponent<ChipBehaviour>().MoveOrder;
             if(thisMoveOrder > otherMoveOrder){
               GetComponent<ChipSimple>().moveAfter = value;
             }
         }
         if(typeChip == TypeChip.ChipWrap && value != gameObject && value != null){
             int otherMoveOrder = value.GetComponent<ChipBehaviour>().MoveOrder;
             if(thisMoveOrder > otherMoveOrder){
               GetComponent<ChipWrap>().moveAfter = value;
             }
         }
         if(typeChip == TypeChip.ChipBomb && value != gameObject && value != null){
             int otherMoveOrder = value.GetComponent<ChipBehaviour>().MoveOrder;
             if(thisMoveOrder > otherMoveOrder){
               GetComponent<ChipBomb>().moveAfter = value;
             }
         }
         if(typeChip == TypeChip.ChipHDin && value != gameObject && value != null){
             int otherMoveOrder = value.GetComponent<ChipBehaviour>().MoveOrder;
             if(thisMoveOrder > otherMoveOrder){
               GetComponent<ChipHDin>().moveAfter = value;
             }
         }
         if(typeChip == TypeChip.ChipVDin && value != gameObject && value != null){
             int otherMoveOrder = value.GetComponent<ChipBehaviour>().MoveOrder;
             if(thisMoveOrder > otherMoveOrder){
               GetComponent<ChipVDin>().moveAfter = value;
             }
         }
         if(typeChip == TypeChip.ChipSandwich && value != gameObject && value != null){
             int otherMoveOrder = value.GetComponent<ChipBehaviour>().MoveOrder;
             if(thisMoveOrder > otherMoveOrder){
               GetComponent<ChipSandwich>().moveAfter = value;
             }
         }
         if(typeChip == TypeChip.ChipCrystal && value != gameObject && value != null){
             int otherMoveOrder = value.GetComponent<ChipBehaviour>().MoveOrder;
             if(thisMoveOrder > otherMoveOrder){
               GetComponent<ChipCrystal>().moveAfter = value;
             }
         }
         if(typeChip == TypeChip.ChipBottle && value != gameObject && value != null){
             int otherMoveOrder = value.GetComponent<ChipBehaviour>().MoveOrder;
             if(thisMoveOrder > otherMoveOrder){
               GetComponent<ChipBottle>().moveAfter = value;
             }
         }
       
       }
   }
    /// <summary>
    /// The getter returns 0 and the setter does nothing for unlisted kinds, so a 0 here may be a
    /// real order or an unsupported kind.
    /// </summary>
    public int MoveOrder{
       get{
         if(typeChip == TypeChip.ChipSimple){
             return GetComponent<ChipSimple>().moveOrder;
         }
         if(typeChip == TypeChip.ChipWrap){
             return GetComponent<ChipWrap>().moveOrder;
         }
         if(typeChip == TypeChip.ChipBomb){
             return GetComponent<ChipBomb>().moveOrder;
         }
         if(typeChip == TypeChip.ChipHDin){
             return GetComponent<ChipHDin>().moveOrder;
         }
         if(typeChip == TypeChip.ChipVDin){
             return GetComponent<ChipVDin>().moveOrder;
         }
         if(typeChip == TypeChip.ChipSandwich){
             return GetComponent<ChipSandwich>().moveOrder;
         }
         if(typeChip == TypeChip.ChipCrystal){
             return GetComponent<ChipCrystal>().moveOrder;
         }
         if(typeChip == TypeChip.ChipBottle){
             return GetComponent<ChipBottle>().moveOrder;
         }
         return 0;
       }
       // Each branch writes only to the component matching typeChip, so a written order lands on
       // exactly one concrete chip or nowhere.
       set{
         if(typeChip == TypeChip.ChipSimple){
             GetComponent<ChipSimple>().moveOrder = value;
         }
         if(typeChip == TypeChip.ChipWrap){
             GetComponent<ChipWrap>().moveOrder = value;
         }
         if(typeChip == TypeChip.ChipBomb){
             GetComponent<ChipBomb>().moveOrder = value;
         }
         if(typeChip == TypeChip.ChipHDin){
            GetComponent<ChipHDin>().moveOrder = value;
         }
         if(typeChip == TypeChip.ChipVDin){
             GetComponent<ChipVDin>().moveOrder = value;
         }
         if(typeChip == TypeChip.ChipSandwich){
             GetComponent<ChipSandwich>().moveOrder = value;
         }
         if(typeChip == TypeChip.ChipCrystal){
             GetComponent<ChipCrystal>().moveOrder = value;
         }
         if(typeChip == TypeChip.ChipBottle){
             GetComponent<ChipBottle>().moveOrder = value;
         }
        
       }
   }
   /// <summary>
   /// Read-only count of the concrete chip's cellmove list. It is 0 both for an empty list and for
   /// an unlisted kind.
   /// </summary>
   public int MoveCount{
       get{
         if(typeChip == TypeChip.ChipSimple){
             return GetComponent<ChipSimple>().cellmove.Count;
         }
           if(typeChip == TypeChip.ChipWrap){
             return GetComponent<ChipWrap>().cellmove.Count;
         }
         if(typeChip == TypeChip.ChipBomb){
             return GetComponent<ChipBomb>().cellmove.Count;
         }
         if(typeChip == TypeChip.ChipHDin){
             return GetComponent<ChipHDin>().cellmove.Count;
         }
         if(typeChip == TypeChip.ChipVDin){
             return GetComponent<ChipVDin>().cellmove.Count;
         }
         if(typeChip == TypeChip.ChipSandwich){
             return GetComponent<ChipSandwich>().cellmove.Count;
         }
         if(typeChip == TypeChip.ChipCrystal){
             return GetComponent<ChipCrystal>().cellmove.Count;
         }
         if(typeChip == TypeChip.ChipBottle){
             return GetComponent<ChipBottle>().cellmove.Count;
         }
         return 0;
       }  
   }
   /// <summary>
   /// Read-only. Unlisted kinds give 0, which this accessor alone cannot tell apart from a real
   /// subtype 0.
   /// </summary>
   public int SubtypeChip{
       get{
         if(typeChip == TypeChip.ChipSimple){
             return GetComponent<ChipSimple>().subtypeChip;
         }
         if(typeChip == TypeChip.ChipWrap){
             return GetComponent<ChipWrap>().subtypeChip;
         }
         if(typeChip == TypeChip.ChipBomb){
             return GetComponent<ChipBomb>().subtypeChip;
         }
         if(typeChip == TypeChip.ChipVDin){
             return GetComponent<ChipVDin>().subtypeChip;
         }
         if(typeChip == TypeChip.ChipHDin){
             return GetComponent<ChipHDin>().subtypeChip;
         }
         if(typeChip == TypeChip.ChipSandwich){
             return GetComponent<ChipSandwich>().subtypeChip;
         }
         if(typeChip == TypeChip.ChipCrystal){
             return GetComponent<ChipCrystal>().subtypeChip;
         }
         if(typeChip == TypeChip.ChipBottle){
             return GetComponent<ChipBottle>().subtypeChip;
         }
         return 0;
       }
   }
   /// <summary>
   /// Covers ChipCannon and ChipStone as well as the eight kinds the movement members handle. A
   /// chip can therefore report itself movable while MoveOrder, MoveCount and the cell-move members
   /// still give their fallbacks for it. Any other kind counts as not movable.
   /// </summary>
   public bool IsMovableChip{
       get{
         if(typeChip == TypeChip.ChipSimple){
             return GetComponent<ChipSimple>().isMovableChip;
         }
           if(typeChip == TypeChip.ChipWrap){
             return GetComponent<ChipWrap>().isMovableChip;
         }
         if(typeChip == TypeChip.ChipCannon){
             return GetComponent<ChipCannon>().isMovableChip;
         }
         if(typeChip == TypeChip.ChipBomb){
             return GetComponent<ChipBomb>().isMovableChip;
         }
         if(typeChip == TypeChip.ChipHDin){
             return GetComponent<ChipHDin>().isMovableChip;
         }
         if(typeChip == TypeChip.ChipVDin){
             return GetComponent<ChipVDin>().isMovableChip;
         }
         if(typeChip == TypeChip.ChipSandwich){
             return GetComponent<ChipSandwich>().isMovableChip;
         }
         if(typeChip == TypeChip.ChipCrystal){
             return GetComponent<ChipCrystal>().isMovableChip;
         }
         if(typeChip == TypeChip.ChipStone){
             return GetComponent<ChipStone>().isMovableChip;
         }
         if(typeChip == TypeChip.ChipBottle){
             return GetComponent<ChipBottle>().isMovableChip;
         }
         return false;
       }  
   }

   /// <summary>
   /// Hands the cell index to the concrete chip's own AddCellMove; unlisted kinds silently drop it.
   /// </summary>
   public void AddCellMove(int cell){
    if(typeChip == TypeChip.ChipSimple){
            GetComponent<ChipSimple>().AddCellMove(cell);
        }
        if(typeChip == TypeChip.ChipWrap){
            GetComponent<ChipWrap>().AddCellMove(cell);
        }
        if(typeChip == TypeChip.ChipBomb){
            GetComponent<ChipBomb>().AddCellMove(cell);
        }
        if(typeChip == TypeChip.ChipHDin){
            GetComponent<ChipHDin>().AddCellMove(cell);
        }
        if(typeChip == TypeChip.ChipVDin){
            GetComponent<ChipVDin>().AddCellMove(cell);
        }
        if(typeChip == TypeChip.ChipSandwich){
            GetComponent<ChipSandwich>().AddCellMove(cell);
        }
        if(typeChip == TypeChip.ChipCrystal){
            GetComponent<ChipCrystal>().AddCellMove(cell);
        }
        if(typeChip == TypeChip.ChipBottle){
            GetComponent<ChipBottle>().AddCellMove(cell);
        }
   }
    /// <summary>
    /// Same dispatch as AddCellMove but to AddCellMoveFull. How the two differ is decided inside
    /// the concrete chip components.
    /// </summary>
    public void AddCellMoveFull(int cell){
    if(typeChip == TypeChip.ChipSimple){
            GetComponent<ChipSimple>().AddCellMoveFull(cell);
        }
        if(typeChip == TypeChip.ChipWrap){
            GetComponent<ChipWrap>().AddCellMoveFull(cell);
        }
        if(typeChip == TypeChip.ChipBomb){
            GetComponent<ChipBomb>().AddCellMoveFull(cell);
        }
        if(typeChip == TypeChip.ChipHDin){
            GetComponent<ChipHDin>().AddCellMoveFull(cell);
        }
        if(typeChip == TypeChip.ChipVDin){
            GetComponent<ChipVDin>().AddCellMoveFull(cell);
        }
        if(typeChip == TypeChip.ChipSandwich){
            GetComponent<ChipSandwich>().AddCellMoveFull(cell);
        }
        if(typeChip == TypeChip.ChipCrystal){
            GetComponent<ChipCrystal>().AddCellMoveFull(cell);
        }
        if(typeChip == TypeChip.ChipBottle){
            GetComponent<ChipBottle>().AddCellMoveFull(cell);
        }
   }
   /// <summary>
   /// -1 marks an unlisted kind. What the concrete FirstCellMove gives for an empty path is up to
   /// that component.
   /// </summary>
   public int FirstCellMove{
       get{
           if(typeChip == TypeChip.ChipSimple){
            return GetComponent<ChipSimple>().FirstCellMove();
        }
        if(typeChip == TypeChip.ChipWrap){
            return GetComponent<ChipWrap>().FirstCellMove();
        }
        if(typeChip == TypeChip.ChipBomb){
            return GetComponent<ChipBomb>().FirstCellMove();
        }
        if(typeChip == TypeChip.ChipHDin){
             return GetComponent<ChipHDin>().FirstCellMove();
         }
         if(typeChip == TypeChip.ChipVDin){
             return GetComponent<ChipVDin>().FirstCellMove();
        }
        if(typeChip == TypeChip.ChipSandwich){
             return GetComponent<ChipSandwich>().FirstCellMove();
        }
        if(typeChip == TypeChip.ChipCrystal){
             return GetComponent<ChipCrystal>().FirstCellMove();
        }
        if(typeChip == TypeChip.ChipBottle){
             return GetComponent<ChipBottle>().FirstCellMove();
        }
        return -1;
       }
       
   }
   /// <summary>
   /// Mirrors FirstCellMove, with -1 for unlisted kinds.
   /// </summary>
   public int LastCellMove{
       get{
           if(typeChip == TypeChip.ChipSimple){
            return GetComponent<ChipSimple>().LastCellMove();
        }
        if(typeChip == TypeChip.ChipWrap){
            return GetComponent<ChipWrap>().LastCellMove();
        }
        if(typeChip == TypeChip.ChipBomb){
            return GetComponent<ChipBomb>().LastCellMove();
        }
        if(typeChip == TypeChip.ChipHDin){
             return GetComponent<ChipHDin>().LastCellMove();
         }
         if(typeChip == TypeChip.ChipVDin){
             return GetComponent<ChipVDin>().LastCellMove();
        }
        if(typeChip == TypeChip.ChipSandwich){
             return GetComponent<ChipSandwich>().LastCellMove();
        }
        if(typeChip == TypeChip.ChipCrystal){
             return GetComponent<ChipCrystal>().LastCellMove();
        }
        if(typeChip == TypeChip.ChipBottle){
             return GetComponent<ChipBottle>().LastCellMove();
        }
        return -1;}
   }

   /// <summary>
   /// The getter gives -1 for unlisted kinds and the setter ignores them. On such a chip, writing a
   /// cell and reading it back yields -1, not the written value.
   /// </summary>
   public int Cellin{
       get{
           if(typeChip == TypeChip.ChipSimple){
             return GetComponent<ChipSimple>().cellin;
         }
         if(typeChip == TypeChip.ChipWrap){
             return GetComponent<ChipWrap>().cellin;
         }
         if(typeChip == TypeChip.ChipBomb){
             return GetComponent<ChipBomb>().cellin;
         }
         if(typeChip == TypeChip.ChipHDin){
             return GetComponent<ChipHDin>().cellin;
         }
         if(typeChip == TypeChip.ChipVDin){
             return GetComponent<ChipVDin>().cellin;
         }
         if(typeChip == TypeChip.ChipSandwich){
             return GetComponent<ChipSandwich>().cellin;
         }
         if(typeChip == TypeChip.ChipCrystal){
             return GetComponent<ChipCrystal>().cellin;
         }
         if(typeChip == TypeChip.ChipBottle){
             return GetComponent<ChipBottle>().cellin;
         }
         return -1;
       }
       set{
           if(typeChip == TypeChip.ChipSimple){
             GetComponent<ChipSimple>().cellin = value;
         }
         if(typeChip == TypeChip.ChipWrap){
             GetComponent<ChipWrap>().cellin = value;
         }
         if(typeChip == TypeChip.ChipBomb){
             GetComponent<ChipBomb>().cellin = value;
         }
         if(typeChip == TypeChip.ChipHDin){
             GetComponent<ChipHDin>().cellin = value;
         }
         if(typeChip == TypeChip.ChipVDin){
             GetComponent<ChipVDin>().cellin = value;
         }
         if(typeChip == TypeChip.ChipSandwich){
             GetComponent<ChipSandwich>().cellin = value;
         }
         if(typeChip == TypeChip.ChipCrystal){
             GetComponent<ChipCrystal>().cellin = value;
         }
         if(typeChip == TypeChip.ChipBottle){
             GetComponent<ChipBottle>().cellin = value;
         }
       }
   }
   /// <summary>
   /// Tells whether cell lies on the run from the chip's current cell to the first entry of its
   /// cellmove list. Both ends stay -1 when not found: cellTo when the list is empty or the kind is
   /// unlisted, and cellFrom when CellXY gives a negative index. Either case makes the answer
   /// false.
   /// </summary>
   public bool MoveContains(int cell){
       int cellFrom = -1;
       int cellTo = -1;
       
       // Only cellmove[0] is used; later entries of the path are never looked at.
       if(typeChip == TypeChip.ChipSimple && GetComponent<ChipSimple>().cellmove.Count > 0){
           cellTo = GetComponent<ChipSimple>().cellmove[0];
       }
         if(typeChip == TypeChip.ChipWrap && GetComponent<ChipWrap>().cellmove.Count > 0){
             cellTo = GetComponent<ChipWrap>().cellmove[0];
         }
         if(typeChip == TypeChip.ChipBomb && GetComponent<ChipBomb>().cellmove.Count > 0){
             cellTo = GetComponent<ChipBomb>().cellmove[0];
         }
         if(typeChip == TypeChip.ChipHDin && GetComponent<ChipHDin>().cellmove.Count > 0){
             cellTo = GetComponent<ChipHDin>().cellmove[0];
         }
         if(typeChip == TypeChip.ChipVDin && GetComponent<ChipVDin>().cellmove.Count > 0){
             cellTo = GetComponent<ChipVDin>().cellmove[0];
         }
         if(typeChip == TypeChip.ChipSandwich && GetComponent<ChipSandwich>().cellmove.Count > 0){
             cellTo = GetComponent<ChipSandwich>().cellmove[0];
         }
         if(typeChip == TypeChip.ChipCrystal && GetComponent<ChipCrystal>().cellmove.Count > 0){
             cellTo = GetComponent<ChipCrystal>().cellmove[0];
         }
         if(typeChip == TypeChip.ChipBottle && GetComponent<ChipBottle>().cellmove.Count > 0){
             cellTo = GetComponent<ChipBottle>().cellmove[0];
         }
         
         // Relies on currentRound, which is set only in Start. The position is taken from the
         // transform, so it reflects where the chip is drawn now.
         cellFrom = currentRound.CellXY(gameObject.transform.position);

         if(cellTo >= 0 && cellFrom >= 0){
         int column1 = currentRound.cells[cellFrom].column;
         int column2 = currentRound.cells[cellTo].column;
         // Ends in different columns reject the query outright, so only a run within one column
         // can contain the cell.
         if(column1 != column2){
             return false;
         }
             // Steps with CellDown before comparing, so the starting cell never matches while
             // cellTo does. Example: if CellDown(3) is 10, CellDown(10) is 17 and cellTo is 17,
             // then cell 10 or 17 gives true and cell 3 gives false. When cellFrom already equals
             // cellTo, the loop body never runs and the result is false. The loop stops only on
             // reaching cellTo, so cellTo must lie on the CellDown chain from cellFrom.
             while(cellFrom != cellTo){
                 cellFrom = currentRound.CellDown(cellFrom);
                 if(cellFrom == cell){
                     return true;
                 }
             }
         }
         return false; 
   }
   /// <summary>
   /// Returns the concrete chip's datemove as a float; unlisted kinds give 0.0f.
   /// </summary>
   public float DateMove{
       get{
           if(typeChip == TypeChip.ChipSimple){
             return GetComponent<ChipSimple>().datemove;
         }
         if(typeChip == TypeChip.ChipWrap){
             return GetComponent<ChipWrap>().datemove;
         }
         if(typeChip == TypeChip.ChipBomb){
             return GetComponent<ChipBomb>().datemove;
         }
         if(typeChip == TypeChip.ChipHDin){
             return GetComponent<ChipHDin>().datemove;
         }
         if(typeChip == TypeChip.ChipVDin){
             return GetComponent<ChipVDin>().datemove;
         }
         if(typeChip == TypeChip.ChipSandwich){
             return GetComponent<ChipSandwich>().datemove;
         }
         if(typeChip == TypeChip.ChipCrystal){
             return GetComponent<ChipCrystal>().datemove;
         }
         if(typeChip == TypeChip.ChipBottle){
             return GetComponent<ChipBottle>().datemove;
         }
         return 0.0f;
       }
   }
   /// <summary>
   /// Acts by kind: a ChipSimple raises its count by one, a ChipHard is deleted, and every other
   /// kind is left alone.
   /// </summary>
   public void AddNearActionChip(){
       if(typeChip == TypeChip.ChipSimple){
           GetComponent<ChipSimple>().AddCountChip(1);
       }
       if(typeChip == TypeChip.ChipHard){
           GetComponent<ChipHard>().DeleteChip();
       }
   }
   /// <summary>
   /// Only ChipSimple is counted. Any exception from the lookup or the call is caught and
   /// discarded, so a failure here is neither reported nor passed to the caller.
   /// </summary>
   public void AddCountChip(){
       if(typeChip == TypeChip.ChipSimple){
           try{
                GetComponent<ChipSimple>().AddCountChip(1);
            }catch(System.Exception){}
           
       }
   }
     /// <summary>
     /// Only ChipSimple keeps a count; other kinds ignore the reset.
     /// </summary>
     public void ResetCountChip(){
       if(typeChip == TypeChip.ChipSimple){
           GetComponent<ChipSimple>().ResetCountChip();
       }
   }
     /// <summary>
     /// Any kind other than ChipSimple reports 1, so summing counts over chips counts each such
     /// chip once.
     /// </summary>
     public int GetCountChip(){
       if(typeChip == TypeChip.ChipSimple){
           return GetComponent<ChipSimple>().GetCountChip();
       }
       return 1;
   }
   /// <summary>
   /// Covers more kinds than the movement members, including ChipWood, ChipBamboo, ChipStone,
   /// ChipIce and ChipHard. ChipIce and ChipHard delete without receiving obj; the others are given
   /// it. ChipCross, ChipPlus and ChipRainbow have no branch here; ActivateBonusChip is the member
   /// that forwards to them.
   /// </summary>
   public void DeleteChip(GameObject obj){
       if(typeChip == TypeChip.ChipSimple){
           GetComponent<ChipSimple>().DeleteChip(obj);
       }
       if(typeChip == TypeChip.ChipWrap){
           GetComponent<ChipWrap>().DeleteChip(obj);
       }
       if(typeChip == TypeChip.ChipIce){
           GetComponent<ChipIce>().DeleteChip();
       }
       if(typeChip == TypeChip.ChipHard){
           GetComponent<ChipHard>().DeleteChip();
       }
        if(typeChip == TypeChip.ChipBomb){
           GetComponent<ChipBomb>().DeleteChip(obj);
       }
        if(typeChip == TypeChip.ChipHDin){
           GetComponent<ChipHDin>().DeleteChip(obj);
       }
        if(typeChip == TypeChip.ChipVDin){
           GetComponent<ChipVDin>().DeleteChip(obj);
       }
       if(typeChip == TypeChip.ChipSandwich){
           GetComponent<ChipSandwich>().DeleteChip(obj);
       }
       if(typeChip == TypeChip.ChipCrystal){
           GetComponent<ChipCrystal>().DeleteChip(obj);
       }
       if(typeChip == TypeChip.ChipWood){
           GetComponent<ChipWood>().DeleteChip(obj);
       }
       if(typeChip == TypeChip.ChipBamboo){
           GetComponent<ChipBamboo>().DeleteChip(obj);
       }
       if(typeChip == TypeChip.ChipStone){
           GetComponent<ChipStone>().DeleteChip(obj);
       }
       if(typeChip == TypeChip.ChipBottle){
           GetComponent<ChipBottle>().DeleteChip(obj);
       }
   } 
   /// <summary>
   /// Forwards obj to each of the three bonus kinds through its own differently named activation
   /// method; all other kinds do nothing.
   /// </summary>
   public void ActivateBonusChip(GameObject obj){
        if(typeChip == TypeChip.ChipCross){
           GetComponent<ChipCross>().ActivateCross(obj);
       }
       if(typeChip == TypeChip.ChipPlus){
           GetComponent<ChipPlus>().ActivatePlus(obj);
       }
       if(typeChip == TypeChip.ChipRainbow){
           GetComponent<ChipRainbow>().ActivateRainbow(obj);
       }
   }
   /// <summary>
   /// The one accessor that covers ChipCross, ChipPlus and ChipRainbow besides the movable kinds,
   /// so a Combination can be read from or attached to bonus chips too. For other kinds, such as
   /// ChipHard or ChipIce, the getter gives null and the setter does nothing.
   /// </summary>
   public Combination combo {
       get{
           if(typeChip == TypeChip.ChipSimple){
                return GetComponent<ChipSimple>().combo;
            }
            if(typeChip == TypeChip.ChipWrap){
                return GetComponent<ChipWrap>().combo;
            }
            if(typeChip == TypeChip.ChipCross){
                return GetComponent<ChipCross>().combo;
            }
            if(typeChip == TypeChip.ChipPlus){
                return GetComponent<ChipPlus>().combo;
            }
            if(typeChip == TypeChip.ChipRainbow){
                return GetComponent<ChipRainbow>().combo;
            }
            if(typeChip == TypeChip.ChipBomb){
                return GetComponent<ChipBomb>().combo;
            }
            if(typeChip == TypeChip.ChipHDin){
                return GetComponent<ChipHDin>().combo;
            }
            if(typeChip == TypeChip.ChipVDin){
                return GetComponent<ChipVDin>().combo;
            }
            if(typeChip == TypeChip.ChipSandwich){
                return GetComponent<ChipSandwich>().combo;
            }
            if(typeChip == TypeChip.ChipCrystal){
                return GetComponent<ChipCrystal>().combo;
            }
            if(typeChip == TypeChip.ChipBottle){
                return GetComponent<ChipBottle>().combo;
            }
            return null;
       }
       set{
            if(typeChip == TypeChip.ChipSimple){
                 GetComponent<ChipSimple>().combo = value;
            }
            if(typeChip == TypeChip.ChipWrap){
                GetComponent<ChipWrap>().combo  = value;
            }
            if(typeChip == TypeChip.ChipCross){
                GetComponent<ChipCross>().combo  = value;
            }
            if(typeChip == TypeChip.ChipPlus){
                GetComponent<ChipPlus>().combo  = value;
            }
            if(typeChip == TypeChip.ChipRainbow){
                GetComponent<ChipRainbow>().combo  = value;
            }
            if(typeChip == TypeChip.ChipBomb){
                GetComponent<ChipBomb>().combo  = value;
            }
            if(typeChip == TypeChip.ChipHDin){
                 GetComponent<ChipHDin>().combo  = value;
            }
            if(typeChip == TypeChip.ChipVDin){
                 GetComponent<ChipVDin>().combo  = value;
            }
            if(typeChip == TypeChip.ChipSandwich){
                GetComponent<ChipSandwich>().combo  = value;
            }
            if(typeChip == TypeChip.ChipCrystal){
                GetComponent<ChipCrystal>().combo = value;
            }
            if(typeChip == TypeChip.ChipBottle){
                GetComponent<ChipBottle>().combo  = value;
            }
       } 
   }
   /// <summary>
   /// Asks the concrete chip whether cell is a node of its move path. Unlisted kinds give false,
   /// the same as a negative answer.
   /// </summary>
   public bool IsNodeCellMove(int cell){
       if(typeChip == TypeChip.ChipSimple){
           return GetComponent<ChipSimple>().IsNodeCellMove(cell);
       }
        if(typeChip == TypeChip.ChipWrap){
           return GetComponent<ChipWrap>().IsNodeCellMove(cell);
       }
        if(typeChip == TypeChip.ChipBomb){
           return GetComponent<ChipBomb>().IsNodeCellMove(cell);
       }
        if(typeChip == TypeChip.ChipHDin){
           return GetComponent<ChipHDin>().IsNodeCellMove(cell);
       }
        if(typeChip == TypeChip.ChipVDin){
           return GetComponent<ChipVDin>().IsNodeCellMove(cell);
       }
       if(typeChip == TypeChip.ChipSandwich){
           return GetComponent<ChipSandwich>().IsNodeCellMove(cell);
       }
       if(typeChip == TypeChip.ChipCrystal){
           return GetComponent<ChipCrystal>().IsNodeCellMove(cell);
       }
       if(typeChip == TypeChip.ChipBottle){
           return GetComponent<ChipBottle>().IsNodeCellMove(cell);
       }
       return false;
   }
   /// <summary>
   /// Only five kinds play a hint; ChipSandwich, ChipCrystal and ChipBottle ignore it even though
   /// they take part in movement.
   /// </summary>
   public void PlayHint(){
       if(typeChip == TypeChip.ChipSimple){
            GetComponent<ChipSimple>().PlayHint();
       }
        if(typeChip == TypeChip.ChipWrap){
            GetComponent<ChipWrap>().PlayHint();
       }
        if(typeChip == TypeChip.ChipBomb){
            GetComponent<ChipBomb>().PlayHint();
       }
        if(typeChip == TypeChip.ChipHDin){
            GetComponent<ChipHDin>().PlayHint();
       }
        if(typeChip == TypeChip.ChipVDin){
            GetComponent<ChipVDin>().PlayHint();
       }
   }
    /// <summary>
    /// Covers the same five kinds as PlayHint, so any chip that started a hint through this class
    /// can be stopped through it.
    /// </summary>
    public void StopHint(){
       if(typeChip == TypeChip.ChipSimple){
            GetComponent<ChipSimple>().StopHint();
       }
        if(typeChip == TypeChip.ChipWrap){
            GetComponent<ChipWrap>().StopHint();
       }
        if(typeChip == TypeChip.ChipBomb){
            GetComponent<ChipBomb>().StopHint();
       }
        if(typeChip == TypeChip.ChipHDin){
            GetComponent<ChipHDin>().StopHint();
       }
        if(typeChip == TypeChip.ChipVDin){
            GetComponent<ChipVDin>().StopHint();
       }
   }
    /// <summary>
    /// Returns the concrete chip's speed; unlisted kinds give 0.0f.
    /// </summary>
    public float Speed{
       get{
           if(typeChip == TypeChip.ChipSimple){
               return GetComponent<ChipSimple>().speed;
           }
            if(typeChip == TypeChip.ChipWrap){
               return GetComponent<ChipWrap>().speed;
           }
            if(typeChip == TypeChip.ChipBomb){
               return GetComponent<ChipBomb>().speed;
           }
            if(typeChip == TypeChip.ChipHDin){
               return GetComponent<ChipHDin>().speed;
           }
            if(typeChip == TypeChip.ChipVDin){
               return GetComponent<ChipVDin>().speed;
           }
            if(typeChip == TypeChip.ChipSandwich){
               return GetComponent<ChipSandwich>().speed;
           }
            if(typeChip == TypeChip.ChipCrystal){
               return GetComponent<ChipCrystal>().speed;
           }
             if(typeChip == TypeChip.ChipBottle){
               return GetComponent<ChipBottle>().speed;
           }
           return 0.0f;
       }
   }
   /// <summary>
   /// Only ChipWrap acts on this; all other kinds ignore the call.
   /// </summary>
   public void ChipNext(){
        if(typeChip == TypeChip.ChipWrap){
            GetComponent<ChipWrap>().ChipNext();
        }
   }
    /// <summary>
    /// Passes the booster number unchanged to six kinds, including ChipHard. ChipSandwich,
    /// ChipCrystal, ChipBottle and the other kinds get nothing.
    /// </summary>
    public void ActivateBooster(int num_booster){
        if(typeChip == TypeChip.ChipSimple){
            GetComponent<ChipSimple>().ActivateBooster(num_booster);
        }
        if(typeChip == TypeChip.ChipWrap){
            GetComponent<ChipWrap>().ActivateBooster(num_booster);
        }
        if(typeChip == TypeChip.ChipHard){
            GetComponent<ChipHard>().ActivateBooster(num_booster);
        }
        if(typeChip == TypeChip.ChipBomb){
            GetComponent<ChipBomb>().ActivateBooster(num_booster);
        }
        if(typeChip == TypeChip.ChipVDin){
            GetComponent<ChipVDin>().ActivateBooster(num_booster);
        }
        if(typeChip == TypeChip.ChipHDin){
            GetComponent<ChipHDin>().ActivateBooster(num_booster);
        }
    }
    /// <summary>
    /// Handled for five kinds only. ChipWrap, ChipCrystal, ChipBottle and the blocker kinds do
    /// nothing here, so for them only DeleteChip removes anything through this class.
    /// </summary>
    public void SilentDeleteChip(GameObject obj){
        if(typeChip == TypeChip.ChipSimple){
            GetComponent<ChipSimple>().SilentDeleteChip(obj);
        }
        if(typeChip == TypeChip.ChipBomb){
            GetComponent<ChipBomb>().SilentDeleteChip(obj);
        }
        if(typeChip == TypeChip.ChipHDin){
            GetComponent<ChipHDin>().SilentDeleteChip(obj);
        }
        if(typeChip == TypeChip.ChipVDin){
            GetComponent<ChipVDin>().SilentDeleteChip(obj);
        }
        if(typeChip == TypeChip.ChipSandwich){
            GetComponent<ChipSandwich>().SilentDeleteChip(obj);
        }
    }
    /// <summary>
    /// Backed only by ChipHDin and ChipVDin; other kinds read false and drop writes.
    /// </summary>
    public bool active_din{
       get{
            if(typeChip == TypeChip.ChipHDin){
                return GetComponent<ChipHDin>().active_din;
            }
            if(typeChip == TypeChip.ChipVDin){
                return GetComponent<ChipVDin>().active_din;
            }
            return false;
       }
       set{
            if(typeChip == TypeChip.ChipHDin){
                 GetComponent<ChipHDin>().active_din = value;
            }
            if(typeChip == TypeChip.ChipVDin){
                 GetComponent<ChipVDin>().active_din = value;
            }
       }
   }
    /// <summary>
    /// Same pair of kinds as active_din, with the same false reading and dropped writes for every
    /// other kind.
    /// </summary>
    public bool active_tail{
       get{
            if(typeChip == TypeChip.ChipHDin){
                return GetComponent<ChipHDin>().active_tail;
            }
            if(typeChip == TypeChip.ChipVDin){
                return GetComponent<ChipVDin>().active_tail;
            }
            return false;
       }
       set{
            if(typeChip == TypeChip.ChipHDin){
                 GetComponent<ChipHDin>().active_tail = value;
            }
            if(typeChip == TypeChip.ChipVDin){
                 GetComponent<ChipVDin>().active_tail = value;
            }
       }
   }
    /// <summary>
    /// Only ChipSimple resets its animation through this call.
    /// </summary>
    public void ResetAnim(){
        if(typeChip == TypeChip.ChipSimple){
            GetComponent<ChipSimple>().ResetAnim();
        }
    }
    /// <summary>
    /// Kinds without a branch, such as ChipWrap, ChipCrystal and ChipBottle, ignore the scale.
    /// </summary>
    public void SetScale(float scale){
       if(typeChip == TypeChip.ChipSimple){
           GetComponent<ChipSimple>().SetScale(scale);
       }
        if(typeChip == TypeChip.ChipBomb){
           GetComponent<ChipBomb>().SetScale(scale);
       }
        if(typeChip == TypeChip.ChipHDin){
           GetComponent<ChipHDin>().SetScale(scale);
       }
        if(typeChip == TypeChip.ChipVDin){
           GetComponent<ChipVDin>().SetScale(scale);
       }
       if(typeChip == TypeChip.ChipSandwich){
           GetComponent<ChipSimple>().SetScale(scale);
       }
   }
   /// <summary>
   /// Has branches for the same kinds as SetScale, so a chip scaled through this class can be
   /// restored through it.
   /// </summary>
   public void ResetScale(){
        if(typeChip == TypeChip.ChipSimple){
           GetComponent<ChipSimple>().ResetScale();
       }
        if(typeChip == TypeChip.ChipBomb){
           GetComponent<ChipBomb>().ResetScale();
       }
        if(typeChip == TypeChip.ChipHDin){
           GetComponent<ChipHDin>().ResetScale();
       }
        if(typeChip == TypeChip.ChipVDin){
           GetComponent<ChipVDin>().ResetScale();
       }
       if(typeChip == TypeChip.ChipSandwich){
           GetComponent<ChipSimple>().ResetScale();
       }
   }
    /// <summary>
    /// Covers ChipHDin, ChipVDin and ChipBomb only. Other kinds read false and drop writes, so
    /// through this property they never report themselves detonated.
    /// </summary>
    public bool isDetonated{
       get{
            if(typeChip == TypeChip.ChipHDin){
                return GetComponent<ChipHDin>().isDetonated;
            }
            if(typeChip == TypeChip.ChipVDin){
                return GetComponent<ChipVDin>().isDetonated;
            }
             if(typeChip == TypeChip.ChipBomb){
                return GetComponent<ChipBomb>().isDetonated;
            }
            return false;
       }
       set{
            if(typeChip == TypeChip.ChipHDin){
                 GetComponent<ChipHDin>().isDetonated = value;
            }
            if(typeChip == TypeChip.ChipVDin){
                 GetComponent<ChipVDin>().isDetonated = value;
            }
             if(typeChip == TypeChip.ChipBomb){
                 GetComponent<ChipBomb>().isDetonated = value;
            }
       }
   }
}
