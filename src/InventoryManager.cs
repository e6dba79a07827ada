using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public delegate void OnInventoryItemAdded( InventoryItem.EItemType type, int count );
public delegate void OnInventoryItemRemoved( InventoryItem.EItemType type, int count );

/// <summary>
/// Keeps one InventoryItem per item type in a dictionary and persists it to PlayerPrefs as a count
/// plus numbered slots. Init loads the saved slots and then adds a default item for each type still
/// missing. AddItem and RemoveItem validate, change the count, fire the matching delegate and save
/// at once. ToString and Deserialize carry the whole inventory as one string for cloud storage;
/// deserialized items overwrite local ones and are saved.
/// </summary>
public class InventoryManager
{
    public InventoryManager()
    {
    }

    public void Init()
    {
        LoadFromPlayerPrefs();

        // Create dummy elements for the ones we haven't found and saved
        foreach ( InventoryItem.EItemType type in System.Enum.GetValues( typeof( InventoryItem.EItemType ) ) )
        {
            if ( m_inventory.ContainsKey( type ) )
            {
                continue;
            }
            // Missing types start with a count of 1, the InventoryItem default, not 0.
            m_inventory.Add( type, new InventoryItem( type ) );
        }
    }

    // This is here just to allow people to blow away their inventory to test some behaviors
    public void ClearPlayerPrefs()
    {
        // Only the slot count is reset: the next load reads no slots, while the slot keys and the
        // in-memory inventory are left as they were.
        PlayerPrefs.SetInt( kInventoryCount, 0 );
    }

    public void LoadFromPlayerPrefs()
    {
Debug.Log( "Loading inventory manager. I will kill savetoweb" );

        // GetInt returns 0 when the key is absent, so a fresh install loads nothing.
        int count = PlayerPrefs.GetInt( kInventoryCount );
        for ( int i = 0; i < count; ++i )
        {
            InventoryItem newItem = new InventoryItem();
            if ( !newItem.LoadFromPlayerPrefs( i, m_cultureInfo.DateTimeFormat ) )
            {
                continue;
            }

            if ( m_inventory.ContainsKey( newItem.GetItemType() ) )
            {
                // If two slots hold the same type, the later slot wins only when its timestamp is
                // newer.
                m_inventory[ newItem.GetItemType() ].CopyFromSave( newItem );
            }
            else
            {
                m_inventory.Add( newItem.GetItemType(), newItem );
            }
        }
    }

    public void SaveToPlayerPrefs()
    {
        // Refuses to write an empty dictionary, which would set the stored count to 0.
        if ( m_inventory.Count == 0 )
        {
            Debug.LogError( "Somehow tried to save data before having loaded it" );
            return;
        }

        PlayerPrefs.SetInt( kInventoryCount, m_inventory.Count );
        // Slots are numbered in dictionary enumeration order, so a type's slot can change between
        // saves; old slots past the new count are ignored on load.
        int index = 0;
        foreach ( InventoryItem item in m_inventory.Values )
        {
            item.SaveToPlayerPrefs( index, m_cultureInfo.DateTimeFormat );
            ++index;
        }
    }

    public int GetItemCount( InventoryItem.EItemType type )
    {
        if ( !m_inventory.ContainsKey( type ) )
        {
            Debug.LogError( "GetItemCount called with unknown item " + type );
            return 0;
        }
        return m_inventory[ type ].GetCount();
    }

    public bool AddItem( InventoryItem.EItemType type, int count )
    {
        if ( count <= 0 )
        {
            Debug.LogError( "AddItem called with count of " + count );
            return false;
        }

        if ( !m_inventory.ContainsKey( type ) )
        {
            Debug.LogError( "AddItem can't find item of type " + type + " in inventory" );
            return false;
        }

        m_inventory[ type ].ModifyCount( count );

        if ( InventoryItemAddedDelegate != null )
        {
            // Listeners are told before the save, so they see the new count even if saving
            // misbehaves.
            InventoryItemAddedDelegate( type, count );
        }

        SaveToPlayerPrefs();
        return true;
    }

    public bool RemoveItem( InventoryItem.EItemType type, int count )
    {
        if ( count <= 0 )
        {
            Debug.LogError( "RemoveItem called with count of " + count );
            return false;
        }
        if ( !m_inventory.ContainsKey( type ) )
        {
            Debug.LogError( "RemoveItem can't find item of type " + type + " in inventory" );
            return false;
        }

        int currentCount = m_inventory[ type ].GetCount();
        // Keeps counts from going negative; for example holding 2 and removing 3 logs an error and
        // changes nothing.
        if ( currentCount < count )
        {
            Debug.LogError( "RemoveItem called on type " + type + " without enough count to remove " + count + "/" + currentCount );
            return false;
        }

        m_inventory[ type ].ModifyCount( -count );

        if ( InventoryItemRemovedDelegate != null )
        {
            InventoryItemRemovedDelegate( type, count );
        }

        SaveToPlayerPrefs();
        return true;
    }

    // We need to be able to put our inventory into the cloud without depending on the various js serialization hacks
    public override string ToString()
    {
        string ret = string.Empty;
        foreach ( InventoryItem item in m_inventory.Values )
        {
            // Each item is "Type-count-stamp" followed by '-', so the string ends with a dash and
            // Deserialize can count three dashes per item.
            ret += item.ToString() + "-";
        }
        return ret;
    }

    public void Deserialize( string s )
    {
        int i = 0;
        bool bDone = false;
        while ( ( i < s.Length ) && !bDone )
        {
            // Three dashes end one item: after its type, after its count and after its timestamp;
            // IndexOf returns -1 when none is left, which ends the loop.
            int index = s.IndexOf( "-", i );
            if ( index <= 0 )
            {
                bDone = true;
                break;
            }

            index = s.IndexOf( "-", index + 1 );
            if ( index <= 0 )
            {
                bDone = true;
                break;
            }

            index = s.IndexOf( "-", index + 1 );
            if ( index <= 0 )
            {
                bDone = true;
                break;
            }

            // The substring runs from the item's start up to, but not including, the third dash;
            // the next item starts just past it.
            string subString = s.Substring( i, index - i );
            InventoryItem item = new InventoryItem();
            item.Deserialize( subString );
            // Items replace local entries without a timestamp check.
            m_inventory[ item.GetItemType() ] = item;
            i = index + 1;
        }

        // Saved even when nothing parsed; that is harmless because Init has already filled every
        // type.
        SaveToPlayerPrefs();
        Debug.Log( "Inventory has been deserialized" );
    }

    public OnInventoryItemAdded InventoryItemAddedDelegate;
    public OnInventoryItemRemoved InventoryItemRemovedDelegate;

    private const string kInventoryCount = "InventoryCount";

    Dictionary<InventoryItem.EItemType, InventoryItem> m_inventory = new Dictionary<InventoryItem.EItemType, InventoryItem>();
    /// <summary>
    /// A fixed en-US culture with user overrides off makes PlayerPrefs timestamps read and write in
    /// the same format regardless of device settings.
    /// </summary>
    CultureInfo m_cultureInfo = new CultureInfo( "en-US", false );
}
