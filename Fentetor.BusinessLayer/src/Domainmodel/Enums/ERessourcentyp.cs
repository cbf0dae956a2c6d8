namespace Fentetor.BusinessLayer.Domainmodel.Enums
{
    /// <summary>
    ///     Falls die Kommunikation mit einer Ressource über mehr als ein Produkt abgewickelt werden soll,
    ///     kann der Wert als Flags-Enum verwendet werden.
    /// </summary>
    public enum ERessourcentyp
    {
        NichtGesetzt,
        Dso,
        Capax,
        DsoCapax,
        Allgemein
    }
}
