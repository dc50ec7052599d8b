/*
 * Keeps name-to-Transform tables for a character's model hierarchy and for a separate camera
 * hierarchy, plus helper nodes created under the character's modelRoot. InitNodes clears and
 * refills the model table by walking the tree depth-first, then re-registers every custom node so
 * its name maps to its own transform and it looks up its target again. CustomNode subclasses
 * create a child object, resolve their targets in Attach, and adjust themselves each LateUpdate.
 * NoRotNode copies only its target's world position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VeldaVel.Char {
    public class CharNodes {
        GameChar _owner;
        /// <summary>
        /// When two objects in the tree share a name, the one visited last wins.
        /// </summary>
        Dictionary<string, Transform> _nodes = new Dictionary<string, Transform>();
        /// <summary>
        /// Filled only by InitCameraNodes and read only by FindCameraNode, apart from the model
        /// table.
        /// </summary>
        Dictionary<string, Transform> _nodesCamera = new Dictionary<string, Transform>();
        /// <summary>
        /// Every node added stays here and is attached again after each model change.
        /// </summary>
        List<CustomNode> _customs = new List<CustomNode>();

        public CharNodes() {
        }

        public GameChar owner {
            get {
                return _owner;
            }
        }

        public void Init( GameChar owner ) {
            _owner = owner;
        }

        // 模型发生变化，首先调用
        public void InitNodes( Transform root ) {
            // 寻找节点
            InitNodes( _nodes, root );

            // 重新attach
            ReAttachCustoms();
        }

        public void InitCameraNodes( Transform root ) {
            InitNodes( _nodesCamera, root );
        }

        void InitNodes( Dictionary<string, Transform> table, Transform root ) {
            // The old entries are dropped even when root is null, which leaves an empty table.
            table.Clear();
            if( root == null ) {
                return;
            }

            // The root is stored under the key "root", not its own name; a descendant named "root"
            // would later overwrite it.
            table[ "root" ] = root;

            AddChild( table, root );
        }

        void AddChild( Dictionary<string, Transform> table, Transform node ) {
            // Depth-first recursion: each child is stored before its own children, so for two
            // objects named "Hand" in different branches, the one in the later branch remains.
            foreach( Transform child in node ) {
                if( child == null ) {
                    continue;
                }

                table[ child.name ] = child;
                AddChild( table, child );
            }
        }

        /// <summary>
        /// Returns null on a miss; GameChar.FindNode turns that into the character's root
        /// transform.
        /// </summary>
        public Transform FindNode( string name ) {
            Transform ret;
            if( _nodes.TryGetValue( name, out ret ) ) {
                return ret;
            }

            return null;
        }

        public Transform FindCameraNode( string name ) {
            Transform ret;
            if( _nodesCamera.TryGetValue( name, out ret ) ) {
                return ret;
            }
            return null;
        }

        // 妙点部份

        public void LateUpdate() {
            LateUpdateCustoms();
        }

        #region 自定义节点

        /// <summary>
        /// Create must run before AttachNode so that node.transform exists and can be recorded in
        /// the table.
        /// </summary>
        public void AddCustomNode( CustomNode node ) {
            // Kept in the list so ReAttachCustoms registers it again after the next model change.
            _customs.Add( node );
            // Requires Init to have set the owner, whose modelRoot becomes the node's parent.
            node.Create( _owner );

            AttachNode( node );
        }

        void AttachNode( CustomNode node ) {
            if( node == null ) {
                return;
            }

            node.Attach( this );

            // The node's name maps to its own transform, overwriting a model object of the same
            // name; a node without a transform is not stored.
            if( node.transform ) {
                _nodes[ node.Name ] = node.transform;
            }
        }

        void ReAttachCustoms() {
            for( int i = 0; i < _customs.Count; i++ ) {
                CustomNode node = _customs[ i ];
                // Runs after the model table is rebuilt, so each node's Attach finds targets in
                // the new model and its name is stored again.
                AttachNode( node );
            }
        }

        void LateUpdateCustoms() {
            for( int i = 0; i < _customs.Count; i++ ) {
                CustomNode node = _customs[ i ];
                node.LateUpdate();
            }
        }

        #endregion
    }

    /// <summary>
    /// A helper object placed under the character's modelRoot; subclasses decide in Attach what to
    /// follow and in LateUpdate how to move.
    /// </summary>
    public abstract class CustomNode {
        protected string _name;
        protected Transform _node;

        public string Name {
            get {
                return _name;
            }
        }

        public Transform transform {
            get {
                return _node;
            }
        }

        /// <summary>
        /// An empty name leaves Unity's default object name; the new object sits at identity local
        /// position and rotation with unit scale under modelRoot.
        /// </summary>
        public virtual void Create( GameChar owner ) {
            Transform root = owner.modelRoot;
            GameObject go = new GameObject();
            if( !String.IsNullOrEmpty( _name ) ) {
                go.name = _name;
            }

            _node = go.transform;
            _node.parent = root;
            _node.localPosition = Vector3.zero;
            _node.localRotation = Quaternion.identity;
            _node.localScale = Vector3.one;
        }

        public abstract void LateUpdate();
        public abstract void Attach( CharNodes nodes );
    }

    /// <summary>
    /// Copies only the target's world position, so its rotation stays that of modelRoot, its
    /// parent, rather than the target's.
    /// </summary>
    public class NoRotNode : CustomNode {
        string _targetName;
        Transform _target;

        public NoRotNode( string name, string target ) {
            _name = name;
            _targetName = target;
        }

        public override void Attach( CharNodes nodes ) {
            // Null when the target name is missing, in which case LateUpdate does nothing.
            _target = nodes.FindNode( _targetName );
        }

        public override void LateUpdate() {
            if( _target == null || _node == null ) {
                return;
            }

            _node.position = _target.position;
        }
    }
}
