/*
 * A lens focuses on one field of a value: given an instance, it yields a Store whose Get reads the
 * field and whose Put returns the instance with that field replaced. Get, Set and Modify all go
 * through Bind, and Compose chains a lens into a field of that field. The static Lens class builds
 * lenses from setter and getter pairs and adds extension helpers, including a lifting to nullable
 * structs.
 */
using System;
using System.Runtime.CompilerServices;

namespace Fentetor.Utils.Containers
{
    public sealed class Lens<TType, TField>
    {
        private readonly Func<TType, Store<TField, TType>> _fn;

        internal Lens(Func<TType, Store<TField, TType>> fn)
        {
            Check.NotNull(fn, "fn");
            _fn = fn;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Store<TField, TType> Bind(TType instance)
        {
            return _fn(instance);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public TField Get(TType instance)
        {
            return Bind(instance).Get();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public TType Set(TType instance, TField value)
        {
            return Bind(instance).Put(value);
        }

        public Func<TType, TType> Modify(Func<TField, TField> modifier)
        {
            // Binds once per call, passes the current field value through modifier, and puts the
            // result back.
            return (TType a) =>
            {
                Store<TField, TType> store = Bind(a);

                return store.Put(modifier(store.Get()));
            };
        }

        public Lens<TType, TInnerField> Compose<TInnerField>(Lens<TField, TInnerField> inner)
        {
            return Lens.Create<TType, TInnerField>(ta =>
            {
                // Both stores are bound when the composed lens is bound, so the inner store sees
                // the field as it was at that moment. Putting tc first rebuilds the field, then
                // the outer store rebuilds the instance with it.
                var outerStore = Bind(ta);
                var innerStore = inner.Bind(outerStore.Get());

                return Store.Create<TInnerField, TType>(tc =>
                        outerStore.Put(innerStore.Put(tc)),
                    innerStore.Get);
            });
        }
    }

    public static class Lens
    {
        public static Lens<TType, TField> Create<TType, TField>(
            Func<TType, Store<TField, TType>> run)
        {
            return new Lens<TType, TField>(run);
        }

        public static Lens<TType, TField> Create<TType, TField>(
            Func<TType, TField, TType> setter,
            Func<TType, TField> getter)
        {
            return Create<TType, TField>(a => Store.Create<TField, TType>(b => setter(a, b), () => getter(a)));
        }

        public static Lens<TType, TField> Create<TType, TField>(
            Action<TType, TField> setter,
            Func<TType, TField> getter)
        {
            // Supports in-place setters: it calls setter on the instance and returns that same
            // instance as the result of Set.
            return Create(
                (a, b) =>
                {
                    setter(a, b);
                    return a;
                },
                getter);
        }

        #region Extensions

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TField Get<TType, TField>(this TType type, Lens<TType, TField> lens) => lens.Get(type);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TType Set<TType, TField>(this TType type, Lens<TType, TField> lens, TField value) =>
            lens.Set(type, value);

        public static Lens<TType?, TField?> AllowNull<TType, TField>(this Lens<TType, TField> lens)
            where TType : struct where TField : struct
        {
            return Create<TType?, TField?>(
                type => Store.Create<TField?, TType?>(
                    field =>
                    {
                        // Example: a null instance makes Set return null and Get return null. A
                        // present instance with a null field also makes Set return null rather
                        // than clearing the field.
                        if (!type.HasValue)
                        {
                            return default(TType?);
                        }
                        if (!field.HasValue)
                        {
                            return default(TType?);
                        }
                        return lens.Set(type.Value, field.Value);
                    },
                    () =>
                    {
                        if (!type.HasValue)
                        {
                            return default(TField?);
                        }

                        return lens.Get(type.Value);
                    }));
        }

        #endregion
    }
}
