/*
 * A composable fold from TA items to a TB result that can be mapped over, combined with a fold
 * yielding functions, and run on any foldable.
 */
using Fentetor.Utils.Foldables;

namespace Fentetor.Utils.Containers {
    public interface IFold<TA, TB> {
        IFold<TA, TC> Select<TC>(System.Func<TB, TC> fn);

        IFold<TA, TC> Apply<TC>(IFold<TA, System.Func<TB, TC>> fold);

        TB Fold(IFoldable<TA> foldable);
    }
}
