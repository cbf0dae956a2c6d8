/*
 * Immutable appointment record that is built only through CreateAppointmentItem. The factory works
 * out the series flag, the RecurrenceType and the effective end date from the raw inputs, then
 * calls the private constructor. Clone passes every current property back into that constructor,
 * so the copy shares the original's collection and Maybe instances. Equality and hashing look at
 * TerminId alone. Two items with the same id therefore count as equal even when their times,
 * subject or recurrence settings differ, which matters wherever these items are used in sets or as
 * dictionary keys.
 */
using System;
using System.Collections.Generic;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.Utils.Containers;
using Fentetor.Utils.Extensions;
using JetBrains.Annotations;
using NodaTime;

namespace Fentetor.BusinessLayer.SerieAppointment
{
    public sealed class AppointmentItem : IEquatable<AppointmentItem>
    {
        /// <summary>
        /// Multiplier applied to the TerminId hash; equal ids still give equal hashes, so Equals
        /// and GetHashCode stay consistent.
        /// </summary>
        private const int HashCodeValue = 397;

        /// <summary>
        /// Stores every argument as given with no checks, so null strings or collections pass
        /// straight through. Being private, only the factory or Clone can supply
        /// IsSerialAppointment, RecurrenceType and EndDate.
        /// </summary>
        private AppointmentItem(TerminId terminId,
            LocalDateTime startTime,
            LocalDateTime bisTime,
            string subject,
            string description,
            string location,
            IReadOnlyCollection<int> tombStones,
            bool isSerialAppointment,
            int? recurrenceTypeId,
            int? interval,
            Maybe<LocalDate> endDate,
            int? occurrence,
            bool? monday,
            bool? tuesday,
            bool? wednesday,
            bool? thursday,
            bool? friday,
            bool? saturday,
            bool? sunday,
            int? dayOfMonth,
            int? instance,
            bool? isWeekDays,
            bool isAllDay,
            RecurrenceType recurrenceType,
            IReadOnlyCollection<RessourceId> ressourceIds)
        {
            TerminId = terminId;
            StartTime = startTime;
            BisTime = bisTime;
            Subject = subject;
            Description = description;
            Location = location;
            TombStones = tombStones;
            IsSerialAppointment = isSerialAppointment;
            RecurrenceTypeId = recurrenceTypeId;
            Interval = interval;
            EndDate = endDate;
            Occurrence = occurrence;
            Monday = monday;
            Tuesday = tuesday;
            Wednesday = wednesday;
            Thursday = thursday;
            Friday = friday;
            Saturday = saturday;
            Sunday = sunday;
            DayOfMonth = dayOfMonth;
            Instance = instance;
            IsWeekDays = isWeekDays;
            IsAllDay = isAllDay;
            RecurrenceType = recurrenceType;
            RessourceIds = ressourceIds;
        }

        public TerminId TerminId { get; }

        public LocalDateTime StartTime { get; }

        public LocalDateTime BisTime { get; }

        public string Subject { get; }

        public string Description { get; }

        public string Location { get; }

        public IReadOnlyCollection<int> TombStones { get; }

        public bool IsSerialAppointment { get; }

        public int? RecurrenceTypeId { get; }

        public int? Interval { get; }

        /// <summary>
        /// None for every item whose IsSerialAppointment is false, whatever end date the caller
        /// passed to the factory.
        /// </summary>
        public Maybe<LocalDate> EndDate { get; }

        public int? Occurrence { get; }

        public bool? Monday { get; }

        public bool? Tuesday { get; }

        public bool? Wednesday { get; }

        public bool? Thursday { get; }

        public bool? Friday { get; }

        public bool? Saturday { get; }

        public bool? Sunday { get; }

        public int? DayOfMonth { get; }

        public int? Instance { get; }

        public bool? IsWeekDays { get; }

        public bool IsAllDay { get; }

        public RecurrenceType RecurrenceType { get; }

        public IReadOnlyCollection<RessourceId> RessourceIds { get; }

        /// <summary>
        /// Takes the end date in two forms, a DateTime? and a Maybe&lt;LocalDate&gt; fallback; at
        /// most one of them ends up in EndDate.
        /// </summary>
        public static AppointmentItem CreateAppointmentItem(TerminId terminId,
            LocalDateTime startTime,
            LocalDateTime bisTime,
            string subject,
            string description,
            string location,
            IReadOnlyCollection<int> tombStones,
            int? recurrenceTypeId,
            int? interval,
            DateTime? endDate,
            int? occurrence,
            bool? monday,
            bool? tuesday,
            bool? wednesday,
            bool? thursday,
            bool? friday,
            bool? saturday,
            bool? sunday,
            int? dayOfMonth,
            int? instance,
            bool? isWeekDays,
            bool isAllDay,
            Maybe<LocalDate> dateIntervallEnd,
            IReadOnlyCollection<RessourceId> ressourceIds)
        {
            // Only ids 1, 2, 4 and 5 mark a series; null, 3 or any other value give false. For
            // example, recurrenceTypeId 3 together with an endDate yields a non-serial item whose
            // EndDate is None.
            var isSerialAppoitnment = recurrenceTypeId == 1 || recurrenceTypeId == 2 || recurrenceTypeId == 4 || recurrenceTypeId == 5;
            // Runs for every item, also when the id is null or not one of the series ids, and its
            // result is stored unchanged.
            var typeOfRecurrence = RecurrenceBaseCreator.GetRecurrenceType(recurrenceTypeId);
            // The cast gives the variable the type Maybe<LocalDate>, so the branch below can
            // assign to it; for non-serial items it stays None.
            var endDateMaybe = (Maybe<LocalDate>)Maybe.None();
            if (isSerialAppoitnment)
            {
                // An explicit endDate takes priority and is reduced to a LocalDate. Only when
                // endDate is null does dateIntervallEnd, which may itself be None, become the end.
                endDateMaybe = endDate.HasValue ? endDate.Value.ToLocalDate().ToMaybe() : dateIntervallEnd;
            }

            var result = new AppointmentItem(terminId,
                startTime,
                bisTime,
                subject,
                description,
                location,
                tombStones,
                isSerialAppoitnment,
                recurrenceTypeId,
                interval,
                endDateMaybe,
                occurrence,
                monday,
                tuesday,
                wednesday,
                thursday,
                friday,
                saturday,
                sunday,
                dayOfMonth,
                instance,
                isWeekDays,
                isAllDay,
                typeOfRecurrence,
                ressourceIds);

            return result;
        }

        /// <summary>
        /// Copies values, not collections: TombStones and RessourceIds are the same instances as in
        /// the original. The clone Equals the original because TerminId matches, while
        /// ReferenceEquals between them is false.
        /// </summary>
        public AppointmentItem Clone()
        {
            var clone = new AppointmentItem(TerminId,
                StartTime,
                BisTime,
                Subject,
                Description,
                Location,
                TombStones,
                IsSerialAppointment,
                RecurrenceTypeId,
                Interval,
                EndDate,
                Occurrence,
                Monday,
                Tuesday,
                Wednesday,
                Thursday,
                Friday,
                Saturday,
                Sunday,
                DayOfMonth,
                Instance,
                IsWeekDays,
                IsAllDay,
                RecurrenceType,
                RessourceIds);

            return clone;
        }

        /// <summary>
        /// Null gives false; otherwise the result depends only on TerminId, compared with its ==
        /// operator.
        /// </summary>
        public bool Equals(AppointmentItem tr)
        {
            if (tr == null)
            {
                return false;
            }

            if (ReferenceEquals(this, tr))
            {
                return true;
            }

            return tr.TerminId == TerminId;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Objects that are not AppointmentItem give false; matching items defer to the typed
            // Equals above.
            return obj is AppointmentItem tr && Equals(tr);
        }

        [UsedImplicitly]
        public override int GetHashCode()
        {
            // Uses only TerminId, the same field Equals compares, so equal items always hash
            // alike.
            return TerminId.GetHashCode() * HashCodeValue;
        }
    }
}
