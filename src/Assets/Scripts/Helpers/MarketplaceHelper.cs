public static class MarketplaceHelper
{
    // A morph scroll is named with the part it morphs into; other items by their base name.
    public static string GetMarketplaceItemName(AccountItemObj accountItem)
    {
        ItemBaseObj itemBase = AxieDatabaseHelper.GetItemBaseById(accountItem.accountItemItemBaseId);
        if (itemBase.type.Equals(ItemBaseType.MorphScroll.ToString()))
        {
            AccountItemMetadataObj partMetadata = accountItem.ItemMetadatas.GetMetadataByName(ItemMetadataName.Part.ToString());
            // A morph scroll with no Part metadata falls back to the plain base name.
            if (partMetadata != null)
            {
                return itemBase.name + " (" + AxieDatabaseHelper.GetPartBase(partMetadata.value).partName + ")";
            }
        }
        return itemBase.name;
    }
}
