/*
 * Stand-in for SQLiteNetExtensions and SQLiteNetExtensions.Async, which no registry here serves:
 * the relationship attributes and the *WithChildren calls that the app makes, doing their work on
 * sqlite-net-pcl. A relationship property is left out of its table (the attributes are sqlite-net
 * Ignore attributes) and joined by the [ForeignKey] property that points at the other type.
 * Writing sets the foreign keys from the related objects and, when recursive, writes the
 * one-to-many children too; reading fills the relationships of each row, and when recursive
 * those of the related rows whose relationship cascades reads, all the way down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1,
        CascadeInsert = 2,
        CascadeDelete = 4,
        All = CascadeRead | CascadeInsert | CascadeDelete
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; }
    }

    /// <summary>
    /// The library's RelationshipAttribute also lets a foreign key or inverse property be named;
    /// this stub keeps only the cascade flags, so the key is always found as the [ForeignKey]
    /// property whose ForeignType is the other class.
    /// </summary>
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }

    public class OneToManyAttribute : RelationshipAttribute
    {
    }

    public class OneToOneAttribute : RelationshipAttribute
    {
    }
}

namespace SQLiteNetExtensionsAsync.Extensions
{
    public static class WriteOperations
    {
        public static Task InsertWithChildrenAsync(this SQLiteAsyncConnection connection, object element, bool recursive = false)
            => Relations.Run(connection, c => Relations.Insert(c, element, false, recursive));

        public static Task InsertOrReplaceWithChildrenAsync(this SQLiteAsyncConnection connection, object element, bool recursive = false)
            => Relations.Run(connection, c => Relations.Insert(c, element, true, recursive));
    }

    public static class ReadOperations
    {
        public static Task<List<T>> GetAllWithChildrenAsync<T>(this SQLiteAsyncConnection connection, Expression<Func<T, bool>> filter = null, bool recursive = false)
            where T : new()
            => Relations.Run(connection, c =>
            {
                var rows = (filter == null ? c.Table<T>() : c.Table<T>().Where(filter)).ToList();
                foreach (var row in rows)
                    Relations.ReadChildren(c, row, recursive);
                return rows;
            });
    }

    static class Relations
    {
        internal static Task<T> Run<T>(SQLiteAsyncConnection connection, Func<SQLiteConnection, T> work)
        {
            return Task.Run(() =>
            {
                var c = connection.GetConnection();
                using (c.Lock())
                    return work(c);
            });
        }

        internal static Task Run(SQLiteAsyncConnection connection, Action<SQLiteConnection> work)
            => Run(connection, c => { work(c); return true; });

        static IEnumerable<(PropertyInfo property, RelationshipAttribute relationship)> Relationships(Type type)
            => type.GetRuntimeProperties()
                .Select(p => (p, p.GetCustomAttribute<RelationshipAttribute>()))
                .Where(r => r.Item2 != null);

        /// <summary>
        /// The property of type that holds the key of foreignType.
        /// </summary>
        static PropertyInfo ForeignKey(Type type, Type foreignType)
            => type.GetRuntimeProperties().First(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == foreignType);

        static Type ChildType(PropertyInfo list) => list.PropertyType.GetGenericArguments()[0];

        /// <summary>
        /// When recursive, SQLiteNetExtensions also cascades inserts into one-to-one objects marked
        /// CascadeInsert; here only one-to-many children are written, and a one-to-one object only
        /// lends its primary key to the foreign key.
        /// </summary>
        internal static void Insert(SQLiteConnection c, object element, bool replace, bool recursive)
        {
            foreach (var (property, _) in Relationships(element.GetType()).Where(r => r.relationship is OneToOneAttribute))
            {
                var related = property.GetValue(element);
                if (related != null)
                    ForeignKey(element.GetType(), property.PropertyType).SetValue(element, c.GetMapping(property.PropertyType).PK.GetValue(related));
            }

            if (replace)
                c.InsertOrReplace(element);
            else
                c.Insert(element);

            if (!recursive)
                return;

            var key = c.GetMapping(element.GetType()).PK.GetValue(element);
            foreach (var (property, relationship) in Relationships(element.GetType()))
            {
                if (!(relationship is OneToManyAttribute) || !relationship.CascadeOperations.HasFlag(CascadeOperation.CascadeInsert)
                    || !(property.GetValue(element) is IEnumerable children))
                    continue;

                var foreignKey = ForeignKey(ChildType(property), element.GetType());
                foreach (var child in children)
                {
                    foreignKey.SetValue(child, key);
                    Insert(c, child, replace, true);
                }
            }
        }

        internal static void ReadChildren(SQLiteConnection c, object element, bool recursive)
        {
            var type = element.GetType();
            foreach (var (property, relationship) in Relationships(type))
            {
                var deeper = recursive && relationship.CascadeOperations.HasFlag(CascadeOperation.CascadeRead);
                if (relationship is OneToManyAttribute)
                {
                    var mapping = c.GetMapping(ChildType(property));
                    var column = mapping.FindColumnWithPropertyName(ForeignKey(mapping.MappedType, type).Name).Name;
                    var children = (IList)Activator.CreateInstance(property.PropertyType);
                    foreach (var child in c.Query(mapping, $"select * from \"{mapping.TableName}\" where \"{column}\" = ?", c.GetMapping(type).PK.GetValue(element)))
                    {
                        if (deeper)
                            ReadChildren(c, child, true);
                        children.Add(child);
                    }
                    property.SetValue(element, children);
                }
                else
                {
                    // Only the side that holds the foreign key is handled: First throws when this
                    // type has no [ForeignKey] to the related class, whereas the library can also
                    // find a one-to-one key on the other class.
                    var key = ForeignKey(type, property.PropertyType).GetValue(element);
                    var related = key == null ? null : c.Find(key, c.GetMapping(property.PropertyType));
                    if (related != null && deeper)
                        ReadChildren(c, related, true);
                    property.SetValue(element, related);
                }
            }
        }
    }
}
