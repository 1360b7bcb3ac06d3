/*
 * Holds the data for one inventory item: ownership counts, team, type, icon, prefabs for the
 * pickup and held models, and store listing details. Copy_From_Item overwrites this item's values
 * from another item.
 */
using UnityEngine;
using MelriVia;


public class pelsara_Inventory_Item : ScriptableObject {

    public bool showInInventoryPanel = true;
    public byte teamID;
    public bool ffaTeamItemIsStackableInInventory;
    public int quantityInInventory;

    public int uniqueInventoryID;

    // if defined this is the max qty that can be in storage
    

    public int maxQtyInInventory;


    

    // Actual amount a player has purchased from the store.
    public int quantityPurchased;

    public int equippedInventoryIndex;

    public pelsara_GlobalVariables.Inventory_Item_Type itemType;
    public Sprite icon;

    public GameObject pickupPrefab;

    public GameObject baseModel;

    public GameObject VrArmsModel;
    public GameObject nonVrArmsModel;
    public GameObject remotePlayerArmsModel;

    public StoreInfo storeInfo;

    /// <summary>
    /// Serializable, so Unity saves it inside the item asset and shows it in the inspector.
    /// </summary>
    [System.Serializable]
    public struct StoreInfo
    {
        public Sprite storeIcon;

        public GameObject previewModelPrefab;
        public Vector3 previewModelScale;
        public Vector3 previewModelOffset;

        public string storeTitle;
        public string storeDescription;
        public int storeCost;
        public enum Category
        {
            None,
            Vehicle,
            Ammo,
            Weapon
        }
        public Category storeCategory;
    }

    public virtual void Copy_From_Item(pelsara_Inventory_Item src) {

        // name is UnityEngine.Object.name, so the copy takes the source's object name as well.
        this.name = src.name;
        this.icon = src.icon;
        this.showInInventoryPanel = src.showInInventoryPanel;


        
        
        this.quantityInInventory = src.quantityInInventory;
        this.uniqueInventoryID = src.uniqueInventoryID;
        this.maxQtyInInventory = src.maxQtyInInventory;
       
       
       
        
    
    
        this.quantityPurchased = src.quantityPurchased;



        


        this.teamID = src.teamID;
    
        this.itemType = src.itemType;
        // StoreInfo is a struct, so its fields are copied here and later edits to either item's
        // storeInfo stay separate.
        this.storeInfo = src.storeInfo;


        this.ffaTeamItemIsStackableInInventory = src.ffaTeamItemIsStackableInInventory;

        // Assets are copied as references, so both items point at the same prefabs and models.
        this.pickupPrefab = src.pickupPrefab;
        this.nonVrArmsModel = src.nonVrArmsModel;
        this.baseModel = src.baseModel;
        this.VrArmsModel = src.VrArmsModel;


        }
        
    }
