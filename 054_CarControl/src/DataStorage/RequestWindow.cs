/*
 * Paging window of Skip and Limit, applied to queryables or in-memory sequences. A Limit of zero
 * means no limit, so All (0,0) returns everything and One returns only the first element. ApplyTo
 * adds Skip or Take only for nonzero values and returns null for a null source. Equality compares
 * both fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Dalledor.Verify;


namespace CarControl.DataStorage
{
    public struct RequestWindow : IEquatable<RequestWindow>
    {
        /// <summary>
        /// Default request window: begins from 0 element and no limits.
        /// </summary>
        public static readonly RequestWindow All = new RequestWindow(0, 0);

        /// <summary>
        /// Single element request window.
        /// </summary>
        public static readonly RequestWindow One = new RequestWindow(0, 1);

        /// <summary>
        /// Both values must be non-negative, and zero is valid for either one.
        /// </summary>
        public RequestWindow(int skip, int limit)
        {
            Argument.IsNotNegative(skip, nameof(skip));
            Argument.IsNotNegative(limit, nameof(limit));

            Skip = skip;
            Limit = limit;
        }

        public int Skip { get; }

        public int Limit { get; }

        public static bool operator ==(RequestWindow left, RequestWindow right)
        {
            return left.Skip == right.Skip && left.Limit == right.Limit;
        }

        public static bool operator !=(RequestWindow left, RequestWindow right)
        {
            return left.Skip != right.Skip || left.Limit != right.Limit;
        }

        /// <summary>
        /// Skip is applied before Take. For example, window (10, 5) yields elements 11 to 15, and
        /// window (10, 0) yields everything from the 11th element on. Swapping the order would take
        /// the first five elements and then skip inside them.
        /// </summary>
        public IQueryable<T> ApplyTo<T>(IQueryable<T> query)
        {
            if (query == null)
            {
                return null;
            }

            if (Skip != 0)
            {
                query = query.Skip(Skip);
            }

            if (Limit != 0)
            {
                query = query.Take(Limit);
            }

            return query;
        }

        /// <summary>
        /// Same steps as the IQueryable overload, done with LINQ to Objects. Nothing is enumerated
        /// here, because Skip and Take are deferred.
        /// </summary>
        public IEnumerable<T> ApplyTo<T>(IEnumerable<T> sequence)
        {
            if (sequence == null)
            {
                return null;
            }

            if (Skip != 0)
            {
                sequence = sequence.Skip(Skip);
            }

            if (Limit != 0)
            {
                sequence = sequence.Take(Limit);
            }

            return sequence;
        }

        public override int GetHashCode()
        {
            // int.GetHashCode returns the value itself. So (3,5) and (5,3) share a hash, and a
            // window such as (2,2) hashes to 0.
            return Limit.GetHashCode() ^ Skip.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is RequestWindow))
            {
                return false;
            }

            return ((RequestWindow)obj) == this;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Skip={0},Limit={1}", Skip, Limit);
        }

        public bool Equals(RequestWindow other)
        {
            return this.Skip == other.Skip && this.Limit == other.Limit;
        }
    }
}
