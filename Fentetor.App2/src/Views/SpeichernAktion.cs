/*
 * Two-valued enum with members Galerie and Kamera; Galerie is the zero default.
 */
namespace Fentetor.App2.Views
{
    public enum SpeichernAktion
    {
        Galerie,
        Kamera
    }
}
