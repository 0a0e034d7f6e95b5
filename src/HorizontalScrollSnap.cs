/*
 * Snaps a horizontal ScrollRect so that one child of its content rests in view at a time.
 * InitScrollAndSetStartItem records, for each child, the content position the ScrollRect produces
 * at that child's normalized position, and Update eases the content toward one of those recorded
 * positions. A drag cancels the easing. When the drag ends, Update waits for the ScrollRect's own
 * inertia to slow and then snaps to the nearest item. GoToItemUnderIndex eases to a given item
 * with ScriptLerpTime, and _iCurrentItem tracks the target item reported by CurrentItem.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public float ManualLerpTime = 8f;           //how fast lerp container will move when dragging...
    public float ScriptLerpTime = 2f;           //how fast lerp container will move when manually invoking GoTo... functions
    public float MinScrollMagnitude = 0.5f;     //what scroll speed will enable container can lerp to current item. Check if swipes are too slow 
    private int _iItemsCount = 1;                                   //how many items contains current view
    private float LerpTime = 0;
    private ScrollRect _scrollRect;
    private List<ScrollSnapItem> _itemsList;                        //prefab size list. Containes snmapping destinations of content and objects for dectecting which object is clicked
    private Vector3 _lerpTargetPosition = Vector3.zero;                         //lerp end position
    private Vector3 _startPosition = Vector3.zero;                              //lerp start position. Used in ratio calculations
    private int _iCurrentItem;                                      //current item int
    private bool _bIsLerping = false;                                           //if should lerp container towards target position
    private int _iStartingItem;                                     //Item index to be focused when grid is opened
    private int _iContainerSize;                                    //content panel size. Different than scrollview panel size
    private bool _bShouldCheckForVelocityAfterDrag = false;
    private bool _bIsDragInProgress;
    private Transform _scrollViewContent;

// ----------------------------------------------------------------------------

    private void Awake()
    {
        _scrollRect = gameObject.GetComponent<ScrollRect>();
        _scrollViewContent = _scrollRect.content;
        _bIsLerping = false;
        InitScrollAndSetStartItem();
    }
    /// <summary>
    /// Must run again whenever the content's children change, since the snap table is a snapshot of
    /// positions. The default start item 1 focuses the second child.
    /// </summary>
    public void InitScrollAndSetStartItem(int startingItem = 1)
    {
        _iStartingItem = startingItem;
        _iCurrentItem = _iStartingItem;

        // The layout is rebuilt first so the content width, and with it each recorded position,
        // matches the current children.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollRect.content.GetComponent<RectTransform>());

        _iItemsCount = _scrollViewContent.childCount;
        _bIsLerping = false;

        if (_itemsList != null)
        {
            _itemsList.Clear();
        }
        else
        {
            _itemsList = new List<ScrollSnapItem>();
        }

        if (_iItemsCount > 0)
        {
            // Fill the items list
            for (int i = 0; i < _iItemsCount; i++)
            {
                // Children are spread evenly over 0..1: with 5 items the positions are 0, 0.25,
                // 0.5, 0.75 and 1. The Max with 1 keeps a single item at 0 instead of dividing by
                // zero.
                _scrollRect.horizontalNormalizedPosition = i / Mathf.Max(1.0f, _iItemsCount - 1.0f);
                // Setting the normalized position moves the content at once, so its localPosition
                // here is that item's snap target.
                _itemsList.Add(new ScrollSnapItem(_scrollViewContent.GetChild(i).gameObject, _scrollViewContent.localPosition));
            }
        }
        _scrollRect.horizontalNormalizedPosition = _iStartingItem / Mathf.Max(1.0f, _iItemsCount - 1.0f);
        _iContainerSize = (int)_scrollViewContent.gameObject.GetComponent<RectTransform>().offsetMax.x;
    }

    private void OnDestroy()
    {
        _itemsList.Clear();
    }

    private void Update()
    {
        if (_bIsLerping)
        {
            if (_bShouldCheckForVelocityAfterDrag)
            {
                // While the released content still coasts faster than MinScrollMagnitude, the
                // ScrollRect's inertia is left alone and no snap target is chosen yet.
                if (_scrollRect.velocity.magnitude > MinScrollMagnitude)
                {
                    return;
                }
                else
                {
                    _bShouldCheckForVelocityAfterDrag = false;
                    _lerpTargetPosition = FindClosestFrom(_scrollViewContent.localPosition, _itemsList, out _iCurrentItem);
                }
            }

            // Each frame closes a fixed share of the gap. At LerpTime 8 and 60 fps that is about
            // 13%, an ease-out that never lands exactly, hence the distance threshold below.
            _scrollViewContent.localPosition = Vector3.Lerp(_scrollViewContent.localPosition, _lerpTargetPosition, LerpTime*Time.deltaTime);

            if (Vector3.Distance(_scrollViewContent.localPosition, _lerpTargetPosition) < 0.005f)
            {
                _bIsLerping = false;
            }
        }
    }

    /// <summary>
    /// Does a linear scan over the recorded positions. The strict less-than keeps the lower index
    /// on ties, and an empty table returns Vector3.zero with index -1.
    /// </summary>
    private Vector3 FindClosestFrom(Vector3 start, List<ScrollSnapItem> positions, out int itemIndex)
    {
        var tempTargetPosition = Vector3.zero;
        float fCurrentDistance = float.PositiveInfinity;
        itemIndex = -1;

        for (int j = 0; j < _itemsList.Count; j++)
        {
            if (Vector3.Distance(start, _itemsList[j].relativePosition) < fCurrentDistance)
            {
                fCurrentDistance = Vector3.Distance(start, _itemsList[j].relativePosition);
                tempTargetPosition = _itemsList[j].relativePosition;
                itemIndex = j;
            }
        }
        return tempTargetPosition;
    }

    public int CurrentItem()
    {
        return _iCurrentItem;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        LerpTime = ManualLerpTime;
        _startPosition = _scrollViewContent.localPosition;
        _bIsDragInProgress = true;
        SoundManager.PlaySFX("Level_slide");
    }

    /// <summary>
    /// Any easing in progress is dropped on every drag event, so the script never fights the
    /// finger.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        _bIsLerping = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Snapping resumes but is deferred: Update first waits for the velocity to fall before
        // picking the nearest item.
        _bShouldCheckForVelocityAfterDrag = true;
        _bIsLerping = true;
        _bIsDragInProgress = false;
    }

    /// <summary>
    /// Walks up the parents until it finds an object carrying LevelButtonControll and reports
    /// whether that object is listItemReference. Reaching an object without a parent returns false.
    /// </summary>
    private bool CheckRecursivelyIfClickedObjectIsParentedToListItem(GameObject obj, GameObject listItemReference)
    {
        //Null-check
        if (obj.transform.parent == null)
        {
            return false;
        }

        if (obj.GetComponent<LevelButtonControll>() == null)
        {
            return CheckRecursivelyIfClickedObjectIsParentedToListItem(obj.transform.parent.gameObject, listItemReference);
        }
        else
        {
            if (obj.gameObject == listItemReference)
            {
                return true;
            }
        }
        return false;
    }

    public void GoToItemUnderIndex(int itemIndex)
    {
        LerpTime = ScriptLerpTime;
        // itemIndex must lie inside the snap table. The target comes straight from the table
        // rather than from FindClosestFrom.
        _lerpTargetPosition = _itemsList[itemIndex].relativePosition;
        _iCurrentItem = itemIndex;
        _bIsLerping = true;
    }

    public GameObject GetItemFromIndex(int itemIndex)
    {
        if (itemIndex < _itemsList.Count)
        {
            return _itemsList[itemIndex].objectRef;
        }
        else
        {
            return null;
        }
    }

    public class ScrollSnapItem
    {
        public GameObject objectRef;
        public Vector3 relativePosition;
        public ScrollSnapItem(GameObject reference, Vector3 position)
        {
            relativePosition = position;
            objectRef = reference;
        }
    }
}
