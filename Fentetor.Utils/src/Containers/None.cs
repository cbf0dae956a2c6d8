namespace Fentetor.Utils.Containers {
    /// <summary>
    /// The untyped empty Maybe; it converts to any Maybe&lt;T&gt;.
    /// </summary>
    public readonly struct None { }
}
