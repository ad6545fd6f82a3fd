using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CakewalkIoC.Signal;
using CakewalkIoC.Injection;
using Find = RGCommon.Find;

public class FishGrid : MonoBehaviour
{
    private const string objectNamePrefix = "Entry";

    public Vector2 center = Vector2.zero;
    public Vector2 dimensions = new Vector2(100, 100);

    public int numberOfRows = 2;
    public int numberOfColumns = 5;

    public GameObject itemTemplate;

    public float scrollTime = 0.2f;
    
    public RectTransform scrollingContent;

    public FlipPageButton nextPageButton;
    public FlipPageButton previousPageButton;
    public Text pageNumberText;

    public Sprite unknownFishImage;

    [SerializeField]
    private string unknownFishName = "---";

    #region Dependencies 

    [Dependency]
    public InventoryManager InventoryMgr
    {
        get; set;
    }

    [Dependency]
    public Localization localization
    {
        get; set;
    }

    #endregion

    public struct Item
    {
        public FishData fish;
        public bool caught;
        public bool unopened;
        public FishStar stars;
    }

    private List<Item> items; // A list of all the items in this grid
    /// <summary>
    /// Index in this pool matches the item index and the number in the object's name.
    /// </summary>
    private List<GameObject> objectPool; // The game object won't be destroyed when their associated rect is moved out of range. Instead they will be deactivated. Therefore, this will store all existing objects.

    // State keeping
    private int pageNumber;
    private int numberOfPages;

    // Required helper variables
    private Rect bounds;
    private float scrollSpeed;

    bool started;

    private void Awake()
    {
        objectPool = new List<GameObject>();
        nextPageButton.IsNextButton = true;
        previousPageButton.IsNextButton = false;
    }

    private void OnEnable()
    {
        nextPageButton.SelectSignal.AddListener(GoToNextPage);
        previousPageButton.SelectSignal.AddListener(GoToPreviousPage);


        // The first subscription is made in Start; later enables re-add it so it pairs with the
        // removal in OnDisable.
        if (started)
        {
            SelectFishButton.ShowFishSignal.AddListener(OnShowFish);
        }
    }

    private void OnDisable()
    {
        nextPageButton.SelectSignal.RemoveListener(GoToNextPage);
        previousPageButton.SelectSignal.RemoveListener(GoToPreviousPage);

        if (started)
        {
            SelectFishButton.ShowFishSignal.RemoveListener(OnShowFish);
        }
    }

    // Use this for initialization
    void Start()
    {
        this.Inject();

        if (!started)
        {
            SelectFishButton.ShowFishSignal.AddListener(OnShowFish);
            started = true;
        }

        bounds = CalculateBounds();
        itemTemplate.SetActive(false);
        PopulateItemsFromInventory();

        // All new-fish marks are cleared once the grid is filled, after the items have captured
        // their unopened state.
        InventoryMgr.Inventory.ClearNewFishes();
    }

    // Update is called once per frame
    void Update()
    {
        // Scrolling
        Vector3 localPos = scrollingContent.localPosition;
        float columnWidth = GetColumnWidth();
        float pageWidth = columnWidth * numberOfColumns;
        // Page n scrolls content left by n page widths; page width is columns times column
        // spacing.
        float targetPageX = -pageNumber * pageWidth;
        localPos.x = Mathf.SmoothDamp(localPos.x, targetPageX, ref scrollSpeed, scrollTime);
        scrollingContent.localPosition = localPos;

        // Determine which entries are on the screen
        // Take into account, that we want to show something even if only 1% of the item is on the screen.
        // This is to prevent dependency to decimal errors.
        const float ignoreErrorThreshold = 0.01f;

        // Only columns overlapping the visible bounds stay active; the 0.01 margin keeps an edge
        // column from flickering on rounding.
        int leftColumn = (int) (-localPos.x / columnWidth + ignoreErrorThreshold);
        int rightColumn = (int) ((-localPos.x + bounds.width) / columnWidth + 1 - ignoreErrorThreshold);

        int column = 0, row = 0, page = 0;
        // The walk must follow the same column, row, page order as UpdateItemObjects so each
        // pooled object maps to its slot.
        for (int i = 0; i < objectPool.Count; ++i)
        {
            int columnIndex = column + page * numberOfColumns;
            objectPool[i].SetActive(columnIndex >= leftColumn && columnIndex <= rightColumn);

            GetNextPosition(ref column, ref row, ref page);
        }
    }

    void Destroy()
    {
        for (int i = 0; i < objectPool.Count; ++i)
        {
            Destroy(objectPool[i]);
        }
        objectPool.Clear();

        SelectFishButton.ShowFishSignal.RemoveListener(OnShowFish);
    }

    public Item GetItem(Object entryObject)
    {
        // Entry names are "Entry" plus the item index, as set in GetGameObject.
        string numberString = entryObject.name.Substring(objectNamePrefix.Length);

        int index;
        bool success = int.TryParse(numberString, out index);

        return items[index];
    }

    #region Internal operations

    Rect CalculateBounds()
    {
        return new Rect(center - dimensions * 0.5f, dimensions);
    }

    void PopulateItemsFromInventory()
    {
        var fishTypes = FishRegistry.Instance.Fishes;

        var fishList = new List<Item>(fishTypes.Count);
        var inventory = InventoryMgr.Inventory;

        for (int i = 0; i < fishTypes.Count; ++i)
        {
            var fishData = fishTypes[i];

            float weight;
            bool caught = inventory.FishRecords.TryGetValue(fishData.fishType, out weight);

            FishStar stars = fishData.GetStarRating(weight);

            bool unopened = inventory.UnopenedFishes.ContainsKey(fishData.fishType);

            fishList.Add(new Item()
            {
                fish = fishData,
                caught = caught,
                unopened = unopened,
                stars = stars
            });
        }

        SetItems(fishList);
    }


    void SetItems(List<Item> items)
    {
        this.items = items;

        int itemsPerPage = numberOfRows * numberOfColumns;
        // Ceiling division: 11 items at 10 per page gives 2 pages; zero items gives 0 pages.
        numberOfPages = (items.Count + itemsPerPage - 1) / itemsPerPage;

        UpdateItemObjects();
        UpdatePageNumber();
    }

    void UpdateItemObjects()
    {
        int column = 0, row = 0, page = 0;

        int i;

        for (i = 0; i < items.Count; ++i)
        {
            var go = GetGameObject(i);
            go.SetActive(true);

            Vector2 entryPosition = new Vector2(
                GetXForColumn(page, column),
                GetYForRow(row));

            RectTransform goRect = go.GetComponent<RectTransform>();
            goRect.anchoredPosition = entryPosition;

            UpdateItemView(i);

            GetNextPosition(ref column, ref row, ref page);
        }

        // Pooled objects beyond the item count are hidden, not destroyed.
        for (; i < objectPool.Count; ++i)
        {
            objectPool[i].SetActive(false);
        }
    }

    /// <summary>
    /// Returns a game object for the given entry index. Creates one if needed.
    /// </summary>
    GameObject GetGameObject(int entryIndex)
    {
        // Pads the pool with nulls so an index can be filled out of order.
        while (objectPool.Count <= entryIndex)
        {
            // Tho we should set each element anyways, make sure we've created enough room.
            objectPool.Add(null);
        }

        if (objectPool[entryIndex] == null)
        {
            var newItem = Instantiate(itemTemplate);
            // Passing false keeps the template's local layout instead of its world position.
            newItem.transform.SetParent(itemTemplate.transform.parent, false);
            newItem.name = objectNamePrefix + entryIndex;
            objectPool[entryIndex] = newItem;
        }

        return objectPool[entryIndex];
    }

    // loads the sprite corresponding with the fish type
    void UpdateItemView(int entryIndex)
    {
        Item item = items[entryIndex];
        GameObject gameObject = GetGameObject(entryIndex);

        Image image = Find.ComponentOnChild<Image>(this, gameObject, "FishImage");
        if (item.caught)
        {
            GameObject prefab = FishRegistry.Instance.GetFishPrefab(item.fish.fishType);
            Fish fishData = Find.ComponentOnGameObject<Fish>(this, prefab);

            if (fishData.flatImage == null)
            {
                Debug.LogWarningFormat("Fish {0} does not have an image", fishData);
                image.sprite = unknownFishImage;
            }
            else
            {
                image.sprite = fishData.flatImage;
            }
        }
        else
        {
            image.sprite = unknownFishImage;
        }

        image.SetNativeSize();

        // Turns on the first N star children in order; uncaught fish show none.
        int stars = item.caught ? (int)item.stars : 0;
        foreach (Transform starTransform in Find.ChildByName(this, gameObject, "Stars").transform)
            starTransform.gameObject.SetActive(stars-- > 0);

        var nameLabel = Find.ComponentOnChild<Text>(this, gameObject, "FishNameText");
        nameLabel.text = item.caught ? localization.GetString(item.fish.name) : unknownFishName;
        nameLabel.font = localization.GetLanguageFont();

        var newIndicator = Find.ChildByName(this, gameObject, "NewFishIcon");
        newIndicator.SetActive(item.unopened);
    }

    /// <summary>
    /// Fills a page row by row, left to right, then moves to the next page.
    /// </summary>
    void GetNextPosition(ref int column, ref int row, ref int page)
    {
        if (++column == numberOfColumns)
        {
            column = 0;
            if (++row == numberOfRows)
            {
                row = 0;
                page++;
            }
        }
    }

    float GetXForColumn(int page, int column) // Get new X co-ordinate for the new item to be added to the content.
    {
        // Columns continue across pages, so page 1 column 0 sits one page width right of page 0
        // column 0.
        return bounds.xMin + (page * numberOfColumns + column) * GetColumnWidth();
    }

    float GetYForRow(int row)
    {
        // Row 0 is at the top edge and the last row at the bottom; a single row divides by zero.
        return Mathf.LerpUnclamped(bounds.yMax, bounds.yMin, row / (float)(numberOfRows - 1));
    }

    float GetColumnWidth()
    {
        // Spacing spreads columns from edge to edge: a 100 wide area with 5 columns gives 25 per
        // column.
        return numberOfColumns == 1 ? 0 : (bounds.xMax - bounds.xMin) / (numberOfColumns - 1);
    }

    #endregion

    #region Responses

    void GoToNextPage()
    {
        // showing the next page ~ scrolling right in the scrolling content
        pageNumber++;
        UpdatePageNumber();
    }
    void GoToPreviousPage()
    {
        // showing the previous page ~ scrolling left in the scrolling content
        pageNumber--;
        UpdatePageNumber();
    }

    void UpdatePageNumber()
    {
        pageNumberText.text = (pageNumber + 1) + "/" + numberOfPages;

        previousPageButton.gameObject.SetActive(pageNumber > 0);
        // Both buttons hide when there are no pages, since pageNumber 0 is neither above 0 nor
        // below -1.
        nextPageButton.gameObject.SetActive(pageNumber < numberOfPages - 1);
    }

    void OnShowFish(FishData fish)
    {
        // Since the fish grid will be hidden by the time the fish details are shown,
        // we can't just move on to the next fish.

        // The data does not contain the index as we first goes to fish details and the user may decide to go back to another tab otherwise than pressing the back button.
        // We wouldn't know the index of the fish whose model needs updating. --> Search for the fish among our items. If not found, we must assume this fish had no item.
        // (could be taken into account if we ever show fishes without mapping them to slots)

        FishType type = fish.fishType;

        // Matches by fish type because the signal carries no index; only the first match is
        // updated.
        for (int i = 0; i < items.Count; ++i)
        {
            if (items[i].fish.fishType == type)
            {
                Item item = items[i];
                item.unopened = false;
                items[i] = item;
                UpdateItemView(i);
                return;
            }
        }

        Debug.LogWarningFormat("Fishopedia does not have a fish of type {0} but one is shown anyway", fish.fishType);
    }

    #endregion
}
