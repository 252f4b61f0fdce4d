/*
 * Builds a mesh from a list of quads whose corners are in pixels (24 per unit) and maps the
 * sprite's texture onto it. A corner's z moves it down and back, giving depth to a flat sprite.
 * GenerateMesh reads the sprite's UV and vertex bounds, turns each quad's corners into vertices,
 * and adds two triangles per quad. It interpolates UVs from vertex x and pixel y, then replaces
 * the MeshFilter mesh and any MeshCollider mesh. Start generates once and disables the component
 * unless it is animated. Update then rebuilds when the sprite or flip changes. Editor buttons
 * rebuild, offset, split or extend the quad list, and gizmos outline quads marked editing.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using ZeroFormatter;
using Random = UnityEngine.Random;

namespace Wish
{
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    [DefaultExecutionOrder(10000)]
    public class MeshGenerator : MonoBehaviour
    {
        [SerializeField] public Material shader;
        [SerializeField] public Sprite sprite;
        [SerializeField] public bool animated;
        [SerializeField] public bool flip;
        [SerializeField] public bool rotate;
        [HideInInspector] public Vector3 position;
        public UnityAction OnMeshGenerated;
        
        /// <summary>
        /// Sprite bounds converted back to pixels at 24 per unit, for example _maxXvert 0.5 gives
        /// 12. The values are only meaningful after GenerateMesh or SetDefault has filled the
        /// bounds.
        /// </summary>
        [ShowInInspector] public int MaxX => Mathf.RoundToInt(_maxXvert * 24);
        [ShowInInspector] public int MinX => Mathf.RoundToInt(_minXvert * 24);
        [ShowInInspector] public int MaxY => Mathf.RoundToInt(_maxYvert * 24);
        [ShowInInspector] public int MinY => Mathf.RoundToInt(_minYvert * 24);

        /// <summary>
        /// Sprite UV bounds, filled from sprite.uv in GenerateMesh and SetDefault.
        /// </summary>
        private float _minXUV;
        private float _maxXUV;
        private float _minYUV;
        private float _maxYUV;
        /// <summary>
        /// Sprite vertex bounds in units. GenerateMesh multiplies the x bounds by √2 when rotate is
        /// set.
        /// </summary>
        private float _minXvert;
        private float _maxXvert;
        private float _minYvert;
        private float _maxYvert;

        private MeshCollider _meshCollider;
        private MeshFilter _meshFilter;
        private MeshRenderer _meshRenderer;
        /// <summary>
        /// Compared with sprite and flip in Update to detect when a rebuild is needed.
        /// </summary>
        private Sprite _prevSprite;

        private bool _prevFlip;

        public List<Square> Squares
        {
            get => _squares;
            set => _squares = value;
        }

        [ListDrawerSettings(OnTitleBarGUI = "AddNewSquare", ShowPaging = true)] 
        [SerializeField]
        private List<Square> _squares = new List<Square>();

        public bool editing = true;

        private List<int> _triangles = new List<int>();

        /// <summary>
        /// Set only at the end of a play-mode GenerateMesh. While false, the next call creates a
        /// fresh material.
        /// </summary>
        private bool firstPassComplete;
        /// <summary>
        /// The material asset last copied, so swapping the shader field forces a new copy.
        /// </summary>
        private Material prevMaterial;

        /// <summary>
        /// Rebuilt on every GenerateMesh with four entries per quad.
        /// </summary>
        private Vector3[] vertices;
        private Vector3[] normals;


        /// <summary>
        /// Components are cached before GenerateMesh, which needs them.
        /// </summary>
        private void Start()
        {
            _meshCollider = GetComponent<MeshCollider>();
            _meshFilter = GetComponent<MeshFilter>();
            _meshRenderer = GetComponent<MeshRenderer>();
            _prevSprite = sprite;
            _prevFlip = flip;

            GenerateMesh();

            // An Animator on this object or a parent marks the mesh as animated, so Update keeps
            // watching for sprite changes.
            if (!animated)
                if (GetComponent<Animator>() || GetComponentInParent<Animator>())
                    animated = true;

            // When disabled, Update no longer runs and sprite or flip changes no longer rebuild
            // the mesh.
            if (!animated) enabled = false;
        }

        private void Update()
        {
            // Beyond 40 units from the player's graphics the frame is skipped entirely, including
            // the renderer toggle below.
            if (Player.Instance)
                if ((transform.position - Player.Instance.Graphics.position).magnitude > 40)
                    return;
            if (!sprite)
            {
                _meshRenderer.enabled = false;
                return;
            }
            _meshRenderer.enabled = true;

            // Compares sprite references, so only a different sprite or a flip toggle triggers a
            // rebuild.
            if (_prevSprite != sprite || _prevFlip != flip)
            {
                GenerateMesh();
                _prevSprite = sprite;
                _prevFlip = flip;
            }
        }

        [Button]
        public void GenerateMesh()
        {
            // In edit mode Start hasn't run, so the components are fetched here.
            if (!Application.isPlaying)
            {
                _meshFilter = GetComponent<MeshFilter>();
                _meshRenderer = GetComponent<MeshRenderer>();
            }

            if (!_meshFilter || !_meshRenderer)
                return;

            if (!sprite)
            {
                _meshRenderer.enabled = false;
                return;
            }
            
            // In edit mode every call goes down the new-material path.
            if (!Application.isPlaying) firstPassComplete = false;

            // A material is created on the first pass, or when the field's shader or material
            // differs from what was last applied. Otherwise only the texture is swapped.
            if (!firstPassComplete || _meshRenderer.material.shader != shader.shader ||
                prevMaterial != shader)
            {
                // The previous runtime material is destroyed only in play mode after a completed
                // pass.
                if (Application.isPlaying && firstPassComplete)
                    Destroy(_meshRenderer.sharedMaterial);

                _meshRenderer.material = new Material(shader);
                _meshRenderer.material.mainTexture = sprite.texture;

                prevMaterial = shader;

                firstPassComplete = false;
            }
            else
            {
                _meshRenderer.material.mainTexture = sprite.texture;
            }

            // Corner 0 is taken as minimum x, corner 1 as maximum x and y, and corner 2 as minimum
            // y.
            _minXUV = sprite.uv[0].x;
            _maxXUV = sprite.uv[1].x;
            _minYUV = sprite.uv[2].y;
            _maxYUV = sprite.uv[1].y;

            // Matches the √2 widening applied to vertex x below, so with rotate on the x ratio
            // used for UVs is unchanged.
            _minXvert = sprite.vertices[0].x * (rotate ? 1.4142135f : 1f);
            _maxXvert = sprite.vertices[1].x * (rotate ? 1.4142135f : 1f);
            _minYvert = sprite.vertices[2].y;
            _maxYvert = sprite.vertices[1].y;

            vertices = new Vector3[_squares.Count * 4];
            normals = new Vector3[_squares.Count * 4];

            for (var i = 0; i < _squares.Count; i++)
            {
                // Without rotate: x = px/24, y = py/24 * √2 - pz/24/√2, z = -pz/24/√2. For
                // example, a corner (24, 24, 24) becomes (1, 0.707, -0.707). With rotate, x gets
                // the √2 factor instead of y.
                vertices[i * 4] = new Vector3(_squares[i].BotLeft.x / 24f * (rotate ? 1.4142135f : 1f),
                    _squares[i].BotLeft.y / 24f * (rotate ? 1 : 1.4142135f) - _squares[i].BotLeft.z / 24f /
                    1.4142135f, -_squares[i].BotLeft.z / 24f / 1.4142135f);
                vertices[i * 4 + 1] = new Vector3(_squares[i].BotRight.x / 24f * (rotate ? 1.4142135f : 1f),
                    _squares[i].BotRight.y / 24f * (rotate ? 1 : 1.4142135f) - _squares[i].BotRight.z / 24f /
                    1.4142135f, -_squares[i].BotRight.z / 24f / 1.4142135f);
                vertices[i * 4 + 2] = new Vector3(_squares[i].TopRight.x / 24f * (rotate ? 1.4142135f : 1f),
                    _squares[i].TopRight.y / 24f * (rotate ? 1 : 1.4142135f) - _squares[i].TopRight.z / 24f /
                    1.4142135f, -_squares[i].TopRight.z / 24f / 1.4142135f);
                vertices[i * 4 + 3] = new Vector3(_squares[i].TopLeft.x / 24f * (rotate ? 1.4142135f : 1f),
                    _squares[i].TopLeft.y / 24f * (rotate ? 1 : 1.4142135f) - _squares[i].TopLeft.z / 24f /
                    1.4142135f, -_squares[i].TopLeft.z / 24f / 1.4142135f);

                // Every vertex gets the same fixed, unnormalized normal (0, -1, -1).
                normals[i * 4] = new Vector3(0, -1, -1);
                normals[i * 4 + 1] = new Vector3(0, -1, -1);
                normals[i * 4 + 2] = new Vector3(0, -1, -1);
                normals[i * 4 + 3] = new Vector3(0, -1, -1);
            }

            _triangles.Clear();
            for (var i = 0; i < _squares.Count; i++)
            {
                // Each quad becomes triangles (2, 1, 0) and (2, 0, 3). Reversing this order would
                // flip which side faces the camera.
                _triangles.Add(i * 4 + 2);
                _triangles.Add(i * 4 + 1);
                _triangles.Add(i * 4);
                _triangles.Add(i * 4 + 2);
                _triangles.Add(i * 4);
                _triangles.Add(i * 4 + 3);
            }

            // Get UVs
            var UVs = new Vector2[_squares.Count * 4];
            for (var i = 0; i < _squares.Count; i++)
            {
                if (!flip)
                {
                    // U comes from vertex x relative to the bounds, and V from the quad's raw
                    // pixel y rather than the sheared vertex y. Example: bounds -0.5..0.5 with UV
                    // 0..1 and vertex x 0.25 gives t = 0.75, so u = 0.75. The unclamped lerp lets
                    // corners outside the bounds sample beyond the sprite's rectangle.
                    UVs[i * 4] = new Vector2(
                        Mathf.LerpUnclamped(_minXUV, _maxXUV, (vertices[i * 4].x - _minXvert) / (_maxXvert - _minXvert)),
                        Mathf.LerpUnclamped(_minYUV, _maxYUV,
                            (_squares[i].BotLeft.y / 24f - _minYvert) / (_maxYvert - _minYvert)));
                    UVs[i * 4 + 1] = new Vector2(
                        Mathf.LerpUnclamped(_minXUV, _maxXUV,
                            (vertices[i * 4 + 1].x - _minXvert) / (_maxXvert - _minXvert)),
                        Mathf.LerpUnclamped(_minYUV, _maxYUV,
                            (_squares[i].BotRight.y / 24f - _minYvert) / (_maxYvert - _minYvert)));
                    UVs[i * 4 + 2] = new Vector2(
                        Mathf.LerpUnclamped(_minXUV, _maxXUV, (vertices[i * 4 + 2].x - _minXvert) / (_maxXvert - _minXvert)),
                        Mathf.LerpUnclamped(_minYUV, _maxYUV,
                            (_squares[i].TopRight.y / 24f - _minYvert) / (_maxYvert - _minYvert)));
                    UVs[i * 4 + 3] = new Vector2(
                        Mathf.LerpUnclamped(_minXUV, _maxXUV, (vertices[i * 4 + 3].x - _minXvert) / (_maxXvert - _minXvert)),
                        Mathf.LerpUnclamped(_minYUV, _maxYUV,
                            (_squares[i].TopLeft.y / 24f - _minYvert) / (_maxYvert - _minYvert)));
                }
                else
                {
                    // Flipping swaps the UVs of corners 0 and 1, and of 2 and 3, which mirrors
                    // each quad's texture horizontally.
                    UVs[i * 4 + 1] = new Vector2(
                        Mathf.LerpUnclamped(_minXUV, _maxXUV, (vertices[i * 4].x - _minXvert) / (_maxXvert - _minXvert)),
                        Mathf.LerpUnclamped(_minYUV, _maxYUV,
                            (_squares[i].BotLeft.y / 24f - _minYvert) / (_maxYvert - _minYvert)));
                    UVs[i * 4] = new Vector2(
                        Mathf.LerpUnclamped(_minXUV, _maxXUV, (vertices[i * 4 + 1].x - _minXvert) / (_maxXvert - _minXvert)),
                        Mathf.LerpUnclamped(_minYUV, _maxYUV,
                            (_squares[i].BotRight.y / 24f - _minYvert) / (_maxYvert - _minYvert)));
                    UVs[i * 4 + 3] = new Vector2(
                        Mathf.LerpUnclamped(_minXUV, _maxXUV, (vertices[i * 4 + 2].x - _minXvert) / (_maxXvert - _minXvert)),
                        Mathf.LerpUnclamped(_minYUV, _maxYUV,
                            (_squares[i].TopRight.y / 24f - _minYvert) / (_maxYvert - _minYvert)));
                    UVs[i * 4 + 2] = new Vector2(
                        Mathf.LerpUnclamped(_minXUV, _maxXUV, (vertices[i * 4 + 3].x - _minXvert) / (_maxXvert - _minXvert)),
                        Mathf.LerpUnclamped(_minYUV, _maxYUV,
                            (_squares[i].TopLeft.y / 24f - _minYvert) / (_maxYvert - _minYvert)));
                }
            }

            // In play mode the old mesh is destroyed before a new one is assigned.
            if (Application.isPlaying)
                Destroy(_meshFilter.sharedMesh);

            if (!firstPassComplete || !Application.isPlaying)
            {
                _meshFilter.mesh = new Mesh
                {
                    vertices = vertices,
                    triangles = _triangles.ToArray(),
                    uv = UVs,
                    normals = normals
                };

                // The collider, if present, shares the freshly assigned mesh.
                if (_meshCollider)
                    _meshCollider.sharedMesh = _meshFilter.sharedMesh;
            }
            else
            {
                _meshFilter.mesh = new Mesh
                {
                    vertices = vertices,
                    triangles = _triangles.ToArray(),
                    uv = UVs,
                    normals = normals
                };

                if (_meshCollider)
                    _meshCollider.sharedMesh = _meshFilter.sharedMesh;
            }


            // Sets the component's editing flag, not any quad's, and then notifies listeners that
            // the mesh was rebuilt.
            editing = true;
            OnMeshGenerated?.Invoke();

            // Only play mode marks the pass done, so in edit mode each call recreates the
            // material.
            if (Application.isPlaying)
                firstPassComplete = true;
        }
        
        [Button]
        public void SetDefault()
        {
            // Without a sprite, the bounds from the last generation are reused.
            if (sprite)
            {
                _minXUV = sprite.uv[0].x;
                _maxXUV = sprite.uv[1].x;
                _minYUV = sprite.uv[2].y;
                _maxYUV = sprite.uv[1].y;

                _minXvert = sprite.vertices[0].x;
                _maxXvert = sprite.vertices[1].x * (rotate ? 1.4142135f : 1f);
                _minYvert = sprite.vertices[2].y;
                _maxYvert = sprite.vertices[1].y;
            }

            // Replaces the list with one quad covering the sprite. Its z equals its y, so vertex y
            // comes out as py/24/√2; a pixel y of 24 gives about 0.707.
            _squares = new List<Square>
            {
                new Square
                {
                    BotLeft = new Vector3(_minXvert * 24, _minYvert * 24, _minYvert * 24),
                    BotRight = new Vector3(_maxXvert * 24, _minYvert * 24, _minYvert * 24),
                    TopRight = new Vector3(_maxXvert * 24, _maxYvert * 24, _maxYvert * 24),
                    TopLeft = new Vector3(_minXvert * 24, _maxYvert * 24, _maxYvert * 24)
                }
            };
            
            GenerateMesh();
        }
        
        [Button]
        public void Offset(int x, int y, int z = 12)
        {
            // z defaults to 12. Square is a class, so the foreach updates the stored quads in
            // place before the rebuild.
            var off = new Vector3Int(x, y, z);
            foreach (var square in _squares)
            {
                square.BotLeft += off;
                square.BotRight += off;
                square.TopLeft += off;
                square.TopRight += off;
            }
            GenerateMesh();
        }

        [Button]
        public void Table(int y)
        {
            _squares.Clear();
            _squares.Add(new Square
            {
                BotLeft = new Vector3(_minXvert * 24, _minYvert * 24, _minYvert * 24),
                BotRight = new Vector3(_maxXvert * 24, _minYvert * 24, _minYvert * 24),
                TopRight = new Vector3(_maxXvert * 24, y, y),
                TopLeft = new Vector3(_minXvert * 24, y, y)
            });
            
            _squares.Add(new Square
            {
                BotLeft = new Vector3(_minXvert * 24, y, y),
                BotRight = new Vector3(_maxXvert * 24, y, y),
                TopRight = new Vector3(_maxXvert * 24, _maxYvert * 24, y),
                TopLeft = new Vector3(_minXvert * 24, _maxYvert * 24, y)
            });
            
            GenerateMesh();
        }
        
        [Button]
        public void Flatten(bool setEditting)
        {
            // Iterates a copy because the loop appends to the list. Each new quad runs from the
            // original top up to MaxY with the same x and z. The mesh is not regenerated here.
            foreach (var square in _squares.ToArray())
            {
                _squares.Add(new Square()
                {
                    BotLeft = square.TopLeft,
                    BotRight = square.TopRight,
                    TopLeft = new Vector3(square.TopLeft.x, MaxY, square.TopLeft.z),
                    TopRight = new Vector3(square.TopRight.x, MaxY, square.TopRight.z)
                });
                _squares[_squares.Count - 1].GenerateRandomColor();
                // New quads leave the constructor with editing false, so this is the only way they
                // start outlined.
                if(setEditting) _squares[_squares.Count - 1].editing = true;
            }
        }

        /// <summary>
        /// Empty title-bar callback named in the list drawer attribute above.
        /// </summary>
        private void AddNewSquare()
        {
        }
        
        /// <summary>
        /// Clears every quad's flag, so OnDrawGizmos stops outlining them.
        /// </summary>
        [Button]
        public void ResetEditing()
        {
            foreach (var square in _squares)
                square.editing = false;
        }

        /// <summary>
        /// Outlines each editing quad in world space with its own color.
        /// </summary>
        private void OnDrawGizmos()
        {
            foreach (var square in _squares)
                if (square.editing)
                {
                    Debug.DrawLine(transform.TransformPoint(VertexFromPoint(square.BotLeft)),
                        transform.TransformPoint(VertexFromPoint(square.BotRight)), square.color);
                    Debug.DrawLine(transform.TransformPoint(VertexFromPoint(square.BotRight)),
                        transform.TransformPoint(VertexFromPoint(square.TopRight)), square.color);
                    Debug.DrawLine(transform.TransformPoint(VertexFromPoint(square.TopRight)),
                        transform.TransformPoint(VertexFromPoint(square.TopLeft)), square.color);
                    Debug.DrawLine(transform.TransformPoint(VertexFromPoint(square.TopLeft)),
                        transform.TransformPoint(VertexFromPoint(square.BotLeft)), square.color);
                }
                else
                {
                    square.editing = false;
                }
        }

        /// <summary>
        /// Same conversion as GenerateMesh without rotate, so outlines match the mesh only when
        /// rotate is off.
        /// </summary>
        private Vector3 VertexFromPoint(Vector3 point)
        {
            return new Vector3(point.x / 24f, point.y / 24f * 1.4142135f - point.z / 24f / 1.4142135f,
                -point.z / 24f / 1.4142135f);
        }

        public static Square EditingSquare { get; set; }
        
        private static Dictionary<KeyTuple<Texture2D, Material, Vector3>, Material> materials =
            new Dictionary<KeyTuple<Texture2D, Material, Vector3>, Material>();
    }
    
    [Serializable]
    public class Square
    {
        [Space]
        [HorizontalGroup("Bottom", LabelWidth = 60, Order = 3)]
        public Vector3 BotLeft;

        [Space]
        [HorizontalGroup("Bottom", LabelWidth = 60, Order = 4)]
        public Vector3 BotRight;

        [Space]
        [HorizontalGroup("Top", LabelWidth = 60, Order = 0)]
        public Vector3 TopLeft;

        [Space]
        [HorizontalGroup("Top", LabelWidth = 60, Order = 2)] 
        public Vector3 TopRight;

        [HideInInspector] 
        public bool editing;
        
        [HideInInspector] 
        public Color color;

        /// <summary>
        /// Sets editing to true, then Edit toggles it, so every new quad starts with editing false.
        /// </summary>
        public Square()
        {
            editing = true;
            Edit();
        }

        [HorizontalGroup("Buttons", Order = 10, MarginLeft = 60, MarginRight = 60)]
        [Button(ButtonSizes.Medium)]
        [PropertySpace]
        [GUIColor("GetColor")]
        private void Edit()
        {
            editing = !editing;
        }

        [HorizontalGroup("Buttons", Order = 11, MarginLeft = 60, MarginRight = 60)]
        [Button(ButtonSizes.Medium)]
        [PropertySpace]
        public void GenerateRandomColor()
        {
            // Random hue, saturation and value between 0.65 and 1, fully opaque.
            color = Random.ColorHSV(0, 1, 0.65f, 1, 0.65f, 1, 1, 1);
        }

        /// <summary>
        /// Used by the GUIColor attribute on Edit, so the button shows white when the quad isn't
        /// being edited.
        /// </summary>
        private Color GetColor()
        {
            return editing ? color : Color.white;
        }
    }
}
