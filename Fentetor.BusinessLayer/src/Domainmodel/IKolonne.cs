namespace Fentetor.BusinessLayer.Domainmodel
{
    /// <summary>
    /// A Kolonne is a Ressourcengruppe under another name.
    /// </summary>
    public interface IKolonne : IRessourcengruppe
    {
    }
}
