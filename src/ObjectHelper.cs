/*
 * Compares two instances of the same type property by property through reflection and returns one
 * ObjectComparison row per public property, holding both values and an equality flag.
 * CompareToIgnore drops the properties named in a selector, and CompareTo keeps only those
 * properties. A selector may be an anonymous object such as x => new { x.Id, x.Name } or a single
 * member such as x => x.Id. A single value-type member arrives wrapped in a Convert node.
 * TrimAllString trims the writable string properties of one object in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace RaldeZo
{
    public static class ObjectHelper
    {
        /// <summary>
        /// Properties come from the static type T, not from the runtime type of source, so members
        /// added by a subclass are not compared. A null source or target throws
        /// ArgumentNullException before anything is read.
        /// </summary>
        public static List<ObjectComparison> CompareToIgnore<T>(this T source, T target, Expression<Func<T, object>> ignore = null)
        {
            if (source == null) throw new ArgumentNullException(nameof(source), "Argument must not be null");
            if (target == null) throw new ArgumentNullException(nameof(target), "Argument must not be null");

            var result = new List<ObjectComparison>();

            var properties = typeof(T).GetProperties().ToList();

            if (ignore != null)
            {
                // One property may be given alone, boxed by a Convert node when it is a value type.
                var exclude = ignore.Body as NewExpression;
                // For an anonymous selector the names come from the NewExpression's Members.
                // Otherwise the body must be a member access once any Convert is unwrapped, and
                // any other body shape throws InvalidCastException.
                var members = exclude?.Members.Select(s => s.Name).ToArray() ?? new[] { ((MemberExpression)((ignore.Body as UnaryExpression)?.Operand ?? ignore.Body)).Member.Name };
                var propertyNames = properties.Select(s => s.Name).ToArray();

                // Any selected name that is not a property of T, such as one reached through a
                // nested member, throws InvalidOperationException listing the unknown names.
                var dif = members.Except(propertyNames).ToArray();
                if (dif.Any())
                    throw new InvalidOperationException($"{typeof(T).Name} dosen't contains '{ string.Join(",", dif) }'.");

                //Remove the exclude property
                properties.RemoveAll(r => members.Contains(r.Name));
            }

            foreach (var property in properties)
            {
                // Both values are read through the same PropertyInfo, and a getter that throws
                // makes the whole call fail with a TargetInvocationException.
                result.Add(new ObjectComparison
                {
                    Name = property.Name,
                    DataType = property.PropertyType.Name,
                    SourceValue = property.GetValue(source),
                    TargetValue = property.GetValue(target)
                });
            }

            return result;            
        }

        public static List<ObjectComparison> CompareTo<T>(this T source, T target, Expression<Func<T, object>> interest = null)
        {
            if (source == null) throw new ArgumentNullException(nameof(source), "Argument must not be null");
            if (target == null) throw new ArgumentNullException(nameof(target), "Argument must not be null");

            var result = new List<ObjectComparison>();

            var properties = typeof(T).GetProperties().ToList();

            // User selected the proeprties of interest.
            if (interest != null)
            {
                // Only New, MemberAccess and Convert bodies narrow the list; any other body shape
                // leaves every property in the result.
                if (interest.Body.NodeType == ExpressionType.New)
                {
                    var includes = (NewExpression)interest.Body;
                    var members = includes.Members.Select(s => s.Name).ToArray();
                    var propertyNames = properties.Select(s => s.Name).ToArray();

                    // Check the statement that, User selected wrong property name?
                    var dif = members.Except(propertyNames).ToArray();
                    if (dif.Any())
                        throw new InvalidOperationException($"{typeof(T).Name} dosen't contains '{ string.Join(",", dif) }'.");

                    // Remove the unidentified properties.
                    properties = properties.Where(r => members.Contains(r.Name)).ToList();
                }

                // A value-type property comes boxed in a Convert node.
                if (interest.Body.NodeType == ExpressionType.MemberAccess || interest.Body.NodeType == ExpressionType.Convert)
                {
                    // Unlike the anonymous form, a single member is not checked against T, so a
                    // name matching no property yields an empty list rather than an exception. A
                    // Convert that wraps anything other than a member access throws
                    // InvalidCastException.
                    var includes = (MemberExpression)((interest.Body as UnaryExpression)?.Operand ?? interest.Body);

                    // Remove the unidentified properties.
                    properties = properties.Where(r => r.Name == includes.Member.Name).ToList();
                }
            }

            foreach (var property in properties)
            {
                result.Add(new ObjectComparison
                {
                    Name = property.Name,
                    DataType = property.PropertyType.Name,
                    SourceValue = property.GetValue(source),
                    TargetValue = property.GetValue(target)
                });
            }

            return result;
        }

        /// <summary>
        /// Only string properties with a setter are touched, and every one of them is written back
        /// even when it is already trimmed. A null value stays null because of the ?. call.
        /// </summary>
        public static void TrimAllString<T>(this T obj) where T : new()
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj), "Argument cannot be null");

            var properties = typeof(T).GetProperties().Where(w => w.PropertyType == typeof(string) && w.CanWrite).ToList();

            foreach (var p in properties)
            {
                string trimValue = p.GetValue(obj)?.ToString().Trim();
                p.SetValue(obj, trimValue);
            }
        }
    }

    public class ObjectComparison
    {
        public string Name { get; set; }

        public string DataType { get; set; }

        public object SourceValue { get; set; }

        public object TargetValue { get; set; }

        /// <summary>
        /// Boxed primitives and types that override Equals compare by value, other types compare by
        /// reference, and two nulls count as equal.
        /// </summary>
        public bool IsEqual => object.Equals(SourceValue, TargetValue);
    }
}
