namespace Fentetor.BusinessLayer.SerieAppointment
{
    /// <summary>
    /// Seven weekday flags; a null passed for any day is stored as false.
    /// </summary>
    public sealed class DayOfWeek
    {
        public DayOfWeek(bool? sunday, bool? monday, bool? tuesday, bool? wednesday, bool? thursday, bool? friday, bool? saturday)
        {
            Sunday = sunday ?? false;
            Monday = monday ?? false;
            Tuesday = tuesday ?? false;
            Wednesday = wednesday ?? false;
            Thursday = thursday ?? false;
            Friday = friday ?? false;
            Saturday = saturday ?? false;
        }

        public bool Sunday { get; }
        public bool Monday { get; }
        public bool Tuesday { get; }
        public bool Wednesday { get; }
        public bool Thursday { get; }
        public bool Friday { get; }
        public bool Saturday { get; }
    }
}
