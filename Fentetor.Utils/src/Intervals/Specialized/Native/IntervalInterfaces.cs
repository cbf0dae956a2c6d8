/*
 * Interval shapes over DateTime with Von and Bis bounds. Closed ones require both bounds, open-end
 * ones allow a null Bis, and the open one allows either bound to be null. The date and date-time
 * variants have identical members.
 */
using System;

namespace Fentetor.Utils.Intervals.Specialized.Native {
    public interface IClosedDateInterval {
        DateTime Von { get; }
        DateTime Bis { get; }
    }

    public interface IClosedDateTimeInterval {
        DateTime Von { get; }
        DateTime Bis { get; }
    }

    public interface IOpenDateInterval {
        DateTime? Von { get; }
        DateTime? Bis { get; }
    }

    public interface IOpenEndDateInterval {
        DateTime Von { get; }
        DateTime? Bis { get; }
    }

    public interface IOpenEndDateTimeInterval {
        DateTime Von { get; }
        DateTime? Bis { get; }
    }
}
