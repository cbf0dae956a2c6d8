namespace Fentetor.Utils.Containers
{
    /// <summary>Marks an EitherBuilder that carries the left value.</summary>
    public interface ILeft { }

    /// <summary>Marks an EitherBuilder that carries the right value.</summary>
    public interface IRight { }
}
