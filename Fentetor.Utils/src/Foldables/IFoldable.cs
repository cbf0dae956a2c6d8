/*
 * Anything reducible item by item from a seed with a combining function.
 */
namespace Fentetor.Utils.Foldables {
    public interface IFoldable<out TFoldable> {
        TFolded Fold<TFolded>(TFolded seed, System.Func<TFoldable, TFolded, TFolded> fn);
    }
}
