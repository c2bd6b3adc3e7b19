/*
 * Gives every script built on it six components of its own GameObject, each fetched with
 * GetComponent on first use and cached. A property returns the cached field while Unity's bool
 * test on it passes, and otherwise looks the component up again and stores the result.
 */
using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Base of the game's scripts: the components of its own object, looked up once.
    /// </summary>
    public class RGMonoBehaviour : MonoBehaviour
    {
        private SpriteRenderer _spriteRenderer;
        private Rigidbody2D _rigidbody2d;
        private Animator _animator;
        private ParticleSystem _particleSystem;
        private TrailRenderer _trailRenderer;
        private RectTransform _rectTransform;

        /// <summary>
        /// When the component is absent, null is stored and fails the test, so GetComponent runs
        /// again on every access; a destroyed component also fails it and is looked up afresh.
        /// </summary>
        public SpriteRenderer spriteRenderer => _spriteRenderer ? _spriteRenderer : (_spriteRenderer = GetComponent<SpriteRenderer>());
        public Rigidbody2D rigidbody2d => _rigidbody2d ? _rigidbody2d : (_rigidbody2d = GetComponent<Rigidbody2D>());
        public Animator animator => _animator ? _animator : (_animator = GetComponent<Animator>());
        public ParticleSystem particleSystem => _particleSystem ? _particleSystem : (_particleSystem = GetComponent<ParticleSystem>());
        public TrailRenderer trailRenderer => _trailRenderer ? _trailRenderer : (_trailRenderer = GetComponent<TrailRenderer>());
        public RectTransform rectTransform => _rectTransform ? _rectTransform : (_rectTransform = GetComponent<RectTransform>());
    }
}
