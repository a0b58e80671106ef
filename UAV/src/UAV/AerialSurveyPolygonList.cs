/*
 * Extends List<T> so that each hidden mutating method applies the base change and then invokes the
 * ItemChanged delegate, and defines a plain camerainfo value type holding camera and image
 * dimensions. Because these methods hide rather than override, only calls made through an
 * AerialSurveyPolygonList reference raise the notification; Clear and the indexer setter raise
 * nothing.
 */
using System;
using System.Collections.Generic;

namespace UAV
{
    public class AerialSurveyPolygonList<T> : List<T>
    {
        public delegate void ItemChangedHandler();
        /// <summary>
        /// A public delegate field rather than an event, so any holder may replace or clear the
        /// subscribers; when null, nobody is notified.
        /// </summary>
        public ItemChangedHandler ItemChanged;

        private void OnItemChanged()
        {
            ItemChanged?.Invoke();
        }

        public new void Add(T item)
        {
            base.Add(item);
            OnItemChanged();
        }

        public new void AddRange(IEnumerable<T> collection)
        {
            base.AddRange(collection);
            OnItemChanged();
        }

        public new void Insert(int index, T item)
        {
            base.Insert(index, item);
            OnItemChanged();
        }

        public new void InsertRange(int index, IEnumerable<T> collection)
        {
            base.InsertRange(index, collection);
            OnItemChanged();
        }

        public new bool Remove(T item)
        {
            // Notifies even when the item was absent and false is returned.
            var result = base.Remove(item);
            OnItemChanged();
            return result;
        }

        public new int RemoveAll(Predicate<T> match)
        {
            // Notifies even when no element matched and zero is returned.
            var result = base.RemoveAll(match);
            OnItemChanged();
            return result;
        }

        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            OnItemChanged();
        }

        public new void RemoveRange(int index, int count)
        {
            base.RemoveRange(index, count);
            OnItemChanged();
        }
    }
    /// <summary>
    /// As a struct, assignment copies every field, including name.
    /// </summary>
    public struct camerainfo
    {
        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        public float focallen;
        public float sensorwidth;
        public float sensorheight;
        public float imagewidth;
        public float imageheight;

    }
}
