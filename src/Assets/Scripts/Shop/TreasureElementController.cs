/*
 * Holds a treasure offer's data; on Awake its cost is replaced by the store's localized price
 * string for its treasure type, in upper case.
 */
using UnityEngine;

public class TreasureElementController : MonoBehaviour
{
    public string cost;
    public string title_key;
    public int diamondsGranted;
    public ShopTreasureManager.TreasureType treasureType;

    private void Awake()
    {
        cost = SingletonMonobehaviour<GameStore>.Instance.GetMetadataForTreasure(treasureType).localizedPriceString;
        cost = cost.ToUpper();
    }
}
