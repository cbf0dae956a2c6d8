/*
 * Immutable window from From to To tied to one Urlaubsantrag Guid; the constructor rejects a
 * window whose end precedes its start.
 */
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class UrlaubsplanerParameter
    {
        public UrlaubsplanerParameter(DateTime from, DateTime to, Guid urlaubsantragId)
        {
            // Equal bounds pass, so a zero-length window is allowed.
            if (to < from)
            {
                throw new ArgumentOutOfRangeException(nameof(from) + " can't be greater than " + nameof(to));
            }

            this.From = from;
            this.To = to;
            this.UrlaubsantragId = urlaubsantragId;
        }

        public DateTime From { get; }
        public DateTime To { get; }
        public Guid UrlaubsantragId { get; }
    }
}
