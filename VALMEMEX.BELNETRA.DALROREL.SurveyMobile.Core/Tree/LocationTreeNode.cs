/*
 * Builds and edits an in-memory tree of Location records. CreateLocationTree indexes a flat list
 * by Guid, links each node under the node whose Guid matches its ParentGuid, and returns the
 * single node whose parent is not in the list. Each node keeps its children in a linked list in
 * the order they were added. Traverse walks the tree depth-first with an early stop, and the
 * sorted view for display comes from GetChildLocations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Tree
{
    public class LocationTreeNode
    {
        /// <summary>
        /// Returns true to stop Traverse at the current node.
        /// </summary>
        public delegate Boolean Visit(LocationTreeNode node);

        protected Location m_location;
        public Location Location
        {
            get { return m_location; }
            
        }

		public Int32 ChildCount
		{
			get
			{
				return m_children.Count;
			}
		}

        protected LocationTreeNode m_parent;
        public LocationTreeNode Parent
        {
            get
            {
                return m_parent;
            }
            private set
            {
                m_parent = value;
            }
        }

        protected LinkedList<LocationTreeNode> m_children = new LinkedList<LocationTreeNode>();

        public LocationTreeNode(Location location,  LocationTreeNode parent)
        {
            this.m_location = location;
            this.m_parent = parent;
        }
        
        // Sets the "Order" of the new location from the current child count
        public LocationTreeNode AddChild(String name, LocationType type)
        {
           
            // The new location takes this node's Guid as its ParentGuid and shares this node's
            // SiteGuid. Order is the current count plus one, so with 3 children the new one gets
            // Order 4. It starts unlocked and in the Draft state.
            Location child = new Location
            {
                Guid = Guid.NewGuid(),
                Name = name,
                LocationType = type,
                ParentGuid = this.Location.Guid,
                SiteGuid = this.Location.SiteGuid,
                Order = this.ChildCount + 1,
                Locked = false,
                RecordState = RecordState.Draft
            };
			return this.AddChild(child);
        }

		public LocationTreeNode AddChild(Location location)
		{
			LocationTreeNode node = new LocationTreeNode(location, this);
			return this.AddChild(node);
		}

		public LocationTreeNode AddChild(LocationTreeNode childNode)
		{
			// Only this node's list gains the child. Any list of an earlier parent is left
			// unchanged.
			childNode.SetParent(this);
			this.m_children.AddLast(childNode);
			return childNode;
		}

        public static LocationTreeNode CreateLocationTree(IEnumerable<Location> siteLocations)
        {
            // siteLocations is enumerated twice, once here and once in the loop. A duplicate Guid
            // makes Dictionary.Add throw ArgumentException.
            Dictionary<Guid, LocationTreeNode> locals = new Dictionary<Guid, LocationTreeNode>(siteLocations.Count());
            foreach (Location location in siteLocations)
            {
                locals.Add(location.Guid, new LocationTreeNode(location, null));
            }

            LocationTreeNode root = null;
            // Children are added in the dictionary's enumeration order, not by Order.
            // GetChildLocations sorts them for display.
            foreach (LocationTreeNode node in locals.Values)
            {
                Guid parentGuid = node.Location.ParentGuid;
                // Example: site S has a ParentGuid not in the list, building B has parent S, and
                // floor F has parent B. S becomes the root, B becomes a child of S, and F becomes
                // a child of B. A second node without a parent in the list throws.
                if (locals.ContainsKey(parentGuid))
                {
                    locals[parentGuid].AddChild(node);
                }
                else
                {
                    if (root != null)
                    {
                        throw new ArgumentException("More than one location with no parent in locations.  Cannot find top location!");
                    }

                    root = node;    // This the root of the LocationTree 
                }
            }

			// This is reached with an empty input, or when every location's parent is in the list.
			if (root == null)
			{
				throw new ArgumentException("No location without a parent in locations, cannot find site!");
			}

			return root;
        }

        protected LocationTreeNode SetParent(LocationTreeNode parent)
        {
            this.m_parent = parent;
            return this;
        }

        /// <summary>
        /// Get the child at the 1 based index
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public LocationTreeNode GetChild(int i)
        {
            // The index is 1-based. With i = 2, the first node decrements i to 1 and the second
            // node decrements it to 0, so the second node is returned. Any i of 0 or less returns
            // the first child. An index past the end throws, with i minus the child count as the
            // message, so 3 children and i = 5 gives "2".
            foreach (LocationTreeNode node in m_children)
            {
                if (Interlocked.Decrement(ref i) <= 0)
                {
                    return node;
                }
            }

            throw new ArgumentOutOfRangeException("i", i.ToString());
        }

        /// <summary>
        /// Get the linked list node of the first child
        /// </summary>
        /// <returns></returns>
        public LinkedListNode<LocationTreeNode> GetFirstChildLinkedListNode()
        {
           // Returns null when there are no children.
           return m_children.First;
        }

        public LocationTreeNode GetFirstChild()
        {
            // With no children, First is null, so reading Value throws NullReferenceException.
            return m_children.First.Value;
        }

        public LinkedListNode<LocationTreeNode> GetLastChildLinkedListNode()
        {
            return m_children.Last;
        }


        public LocationTreeNode GetLastChild()
        {
            return m_children.Last.Value;
        }

        /// <summary>
        /// Executes the required function for each node, stopping when visit returns TRUE.
        /// </summary>
        /// <param name="visit"></param>
        /// <param name="visitMe"></param>
        public Boolean Traverse(Visit visit, Boolean visitMe = true)
        {
            // When visitMe is false, the starting node is skipped but all its descendants are
            // still visited. The order is pre-order, depth-first, following each child list's
            // order, and it returns true at the first visit that returns true.
            if (visitMe)
            {
                if (visit(this))
                {
                    return true;
                }
            }

            foreach (LocationTreeNode node in m_children)
            {
                if (node.Traverse(visit, true))
                {
                    return true;
                }
            }
            return false;
        }

        public List<Location> GetChildLocations()
        {
            var childLocations = new List<Location>(this.ChildCount);
            foreach (var node in this.m_children)
            {
                childLocations.Add(node.Location);
            }
            
            // Returns a new list sorted by Order and then by Name. The node's own list keeps the
            // order in which children were added.
            return childLocations.OrderBy(l => l.Order).ThenBy(l => l.Name).ToList();
        }

        public LinkedList<LocationTreeNode> GetChildNodes()
        {
            // Returns the live list, so changes a caller makes to it change the tree.
            return this.m_children;
        }

        public LocationTreeNode RemoveChildNodeByLocation(Location location)
        {
            LocationTreeNode childNodeToRemove = null;

            //find the child node for the location
            foreach (var childNode in m_children)
            {
                // Only direct children are searched, matched by Guid, and only the first match is
                // removed. The removed node keeps its Parent. This node is returned whether or not
                // a match was found.
                if (childNode.Location.Guid == location.Guid)
                {
                    childNodeToRemove = childNode;
                    break;
                }
            }

            //if we found the location, remove the child node
            if (childNodeToRemove != null)
            {
                this.m_children.Remove(childNodeToRemove);
            }

            return this;
        }

        public LocationTreeNode ClearChildren()
        {
            // A new list replaces the old one, so a list from an earlier GetChildNodes call still
            // holds the old children, and those children keep their Parent.
            this.m_children = new LinkedList<LocationTreeNode>();
            return this;
        }
    }
}
