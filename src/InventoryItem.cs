using System.Globalization;
using UnityEngine;

/// <summary>
/// Tracks how many of one inventory item type the player owns, together with the time of the last
/// change. It stores itself in PlayerPrefs under slot-numbered keys and converts to and from a '-'
/// joined string for cloud storage. The timestamp decides, in CopyFromSave, whether a saved copy
/// replaces the in-memory one.
/// </summary>
public class InventoryItem
{
    public enum EItemType
    {
        Magnet,
        ScrapMultiplier,
        ForceFieldBreaker,
        Invincibility,
    }

    public InventoryItem()
    {
        m_itemType = EItemType.Magnet;
        m_count = DEFAULT_COUNT;
        // MinValue marks an item never changed or loaded, which CopyFromSave treats as always
        // replaceable.
        m_timeStamp = System.DateTime.MinValue;
    }

    public InventoryItem( EItemType type )
    {
        m_itemType = type;
        m_count = DEFAULT_COUNT;
        m_timeStamp = System.DateTime.MinValue;
    }

    public EItemType GetItemType()
    {
        return m_itemType;
    }

    public int GetCount()
    {
        return m_count;
    }

    public void ModifyCount( int count )
    {
        // No bound is applied here; a negative result is clamped to 0 only when written by
        // SaveToPlayerPrefs.
        m_count += count;
        m_timeStamp = System.DateTime.UtcNow;
    }

    public bool LoadFromPlayerPrefs( int i, DateTimeFormatInfo formatInfo )
    {
        // Keys are the constant plus the slot number, for example "ItemType0" and "ItemCount0" for
        // slot 0.
        string itemTypeString = PlayerPrefs.GetString( kInventoryItemType + i );
        if ( itemTypeString.Length == 0 )
        {
            Debug.LogError( "Invalid or no ItemType found in slot " + i + ": " + itemTypeString );
            return false;
        }
        // Enum.Parse throws on a stored name that is not an EItemType member rather than returning
        // false; on any failure, fields already read keep their new values.
        m_itemType = (EItemType) System.Enum.Parse( typeof( EItemType ), itemTypeString );

        // The -1 default tells a missing count apart from a stored 0.
        m_count = PlayerPrefs.GetInt( kInventoryItemCount + i, defaultValue: -1 );
        if ( m_count < 0 )
        {
            Debug.LogError( "Invalid or no ItemCount found in slot " + i + ": " + m_count );
            return false;
        }

        string timeStampString = PlayerPrefs.GetString( kInventoryItemTimeStamp + i );
        if ( timeStampString.Length == 0 )
        {
            Debug.LogError( "Invalid or no ItemTimeStamp found in slot " + i + ": " + timeStampString );
            return false;
        }

        if ( !System.DateTime.TryParse( timeStampString, formatInfo, DateTimeStyles.None, out m_timeStamp ) )
        {
            Debug.LogError( "Failed to parse ItemTimeStamp found in slot " + i + ": " + timeStampString );
            return false;
        }

        return true;
    }

    public void SaveToPlayerPrefs( int i, DateTimeFormatInfo formatInfo )
    {
        PlayerPrefs.SetString( kInventoryItemType + i, m_itemType.ToString() );

        // Negative counts are written as 0, so loading never rejects a slot this wrote.
        PlayerPrefs.SetInt( kInventoryItemCount + i, Mathf.Max( 0, m_count ) );

        string timeStampString = m_timeStamp.ToString( formatInfo );
        PlayerPrefs.SetString( kInventoryItemTimeStamp + i, timeStampString );
    }

    // Takes the rhs (the save version) and overrides our unsaved version if it's newer
    public bool CopyFromSave( InventoryItem rhs )
    {
        // Takes the saved copy when ours was never stamped or the saved stamp is strictly newer;
        // equal stamps keep ours.
        if ( ( m_timeStamp == System.DateTime.MinValue ) || ( rhs.m_timeStamp > m_timeStamp ) )
        {
            m_itemType = rhs.m_itemType;
            m_count = rhs.m_count;
            m_timeStamp = rhs.m_timeStamp;
            return true;
        }
        return false;
    }

    // We need to be able to put our inventory into the cloud without depending on the various js serialization hacks
    public override string ToString()
    {
        // Fields are joined with '-', so the timestamp must contain no '-'; it uses the invariant
        // culture on every device, not the en-US format used for PlayerPrefs.
        return m_itemType.ToString() + "-" + m_count.ToString() + "-" + m_timeStamp.ToString( CultureInfo.InvariantCulture );
    }

    public void Deserialize( string s )
    {
        string[] sArray = s.Split( '-' );
        // Exactly three parts are required; on failure the item keeps its previous values and the
        // caller is not told.
        if ( sArray.Length != 3 )
        {
            Debug.LogError( "InventoryItem::Deserialize failed with: " + s );
            return;
        }

        m_itemType = (EItemType) System.Enum.Parse( typeof( EItemType ), sArray[0] );
        // Parsing as unsigned first makes a signed value fail; a value above int.MaxValue makes
        // ToInt32 throw.
        uint count = System.Convert.ToUInt32( sArray[1] );
        m_count = System.Convert.ToInt32( count );
        m_timeStamp = System.Convert.ToDateTime( sArray[2], CultureInfo.InvariantCulture );
    }

    private const string kInventoryItemType = "ItemType";
    private const string kInventoryItemCount = "ItemCount";
    private const string kInventoryItemTimeStamp = "ItemTimeStamp";
    private const int DEFAULT_COUNT = 1;

    private EItemType m_itemType;
    private int m_count;
    private System.DateTime m_timeStamp = System.DateTime.MinValue;
}
