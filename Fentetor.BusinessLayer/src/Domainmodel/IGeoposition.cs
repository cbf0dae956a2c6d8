namespace Fentetor.BusinessLayer.Domainmodel
{
    /// <summary>
    /// Marker for a position of a booking: recorded, not recorded or undefined.
    /// </summary>
    public interface IGeoposition
    {
    }
}
