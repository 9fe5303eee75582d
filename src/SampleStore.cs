/*
 * Describes one store product and serializes it to JSON as an IAP config record and an item config
 * record that share the product id. Also declares a signal with no payload for store state
 * updates.
 */
using TabTale;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.mediation.api;
using strange.extensions.signal.impl;

using CCGame;

using UnityEngine.UI;

using LitJson;
using TabTale.Zenmenia;
using TabTale.Plugins.SKPackBuilderClient;

public class StoreConfigData
{
	public GameProductID productID;
    public string id;
    public string name;
    public bool noAdsIap;
	public string keyName;

    public StoreConfigData(string _id, string _name, bool _IsNOAds = false)
    {
        id = _id;
        name = _name;
        noAdsIap = _IsNOAds;
    }

    public string GetDBIAPData()
    {
        // Both id and iapId take the same id, description and store are left empty, and the IAP is
        // recorded as non-consumable.
        return JsonMapper.ToJson(new IAPConfigData(){
            id = this.id,
            iapId = this.id,
            name = this.name,
            description = string.Empty,
            store = string.Empty,
            consumable = false,
            noAdsIap = this.noAdsIap
        });
    }
    
    public string GetDBItemData()
    {
        // iapConfigId repeats id, so the item record points at the IAP record that GetDBIAPData
        // builds for the same product.
        return JsonMapper.ToJson(new ItemConfigData(){
            id = this.id,
            iapConfigId = this.id,
            name = this.name,
            category = "Store_Product"
        });
    }
}


public class StoreUpdateStateSignal : Signal{}
