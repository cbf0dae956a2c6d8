using System;

namespace Fentetor.BusinessLayer.Domainmodel.SystemExtensions
{
    /// <summary>
    /// A readable description of an enum value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class BeschreibungAttribute : Attribute
    {
        public BeschreibungAttribute(string beschreibung) => Beschreibung = beschreibung;

        public string Beschreibung { get; }
    }
}
