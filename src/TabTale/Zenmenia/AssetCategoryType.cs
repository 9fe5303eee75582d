namespace TabTale.Zenmenia
{
    /// <summary>
    /// Asset category of a UI category's items (CocoUICategoryData, ShowOrHideToolTipSignal). No
    /// category is declared in this build.
    /// </summary>
    public enum AssetCategoryType
    {
    }
}
