using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// A fish swimming about in the water. It swims to a nearby bobber that is ready, nibbles at
    /// it a few times and then takes a large bite. Only during the large bite is it hooked on the
    /// rod, so reeling in catches it; otherwise it loses interest and swims off.
    /// </summary>
    public class Fish : AI
    {
        [Header("Fish Settings")]
        public FishData fishData;

        /// <summary>
        /// How far away a fish notices a bobber, before the rod's attraction rate.
        /// </summary>
        [SerializeField] private float _sightRange = 4f;

        /// <summary>
        /// Seconds a large bite stays hooked before the fish lets go.
        /// </summary>
        [SerializeField] private float _biteWindow = 1f;

        /// <summary>
        /// Raised when the fish picks a bobber to swim to.
        /// </summary>
        public UnityAction onTargetBobber;

        private const float BiteDistance = 0.8f;
        private const float LoseInterestTime = 5f;

        private Bobber _targetBobber;
        private Coroutine _biteRoutine;
        private bool _caught;
        private float _ignoreBobbersUntil;

        protected override void HandleAI()
        {
            if (!_caught)
            {
                if (_targetBobber)
                {
                    FollowBobber();
                }
                else if (Time.time >= _ignoreBobbersUntil)
                {
                    LookForBobber();
                }
            }
            base.HandleAI();
        }

        /// <summary>
        /// The fish is being pulled out of the water: it stops swimming and biting.
        /// </summary>
        public void Catch()
        {
            _caught = true;
            StopBiting();
            _targetBobber = null;
            _chaseTarget = null;
            SetAIState(AIState.Still);
        }

        /// <summary>
        /// Targets the nearest bobber that is ready for a fish and not yet targeted. A rod's
        /// attraction rate widens the range it is noticed from.
        /// </summary>
        private void LookForBobber()
        {
            Bobber nearest = null;
            float nearestDistance = float.MaxValue;
            foreach (Bobber bobber in FindObjectsOfType<Bobber>())
            {
                FishingRod rod = bobber.FishingRod;
                if (!bobber.gameObject.activeInHierarchy || rod == null || !rod.ReadyForFish || rod.TargetFish != null)
                {
                    continue;
                }
                float distance = DistanceTo(bobber);
                if (distance <= _sightRange * rod.fishAttractionRate && distance < nearestDistance)
                {
                    nearest = bobber;
                    nearestDistance = distance;
                }
            }

            if (!nearest)
            {
                return;
            }
            _targetBobber = nearest;
            nearest.FishingRod.TargetFish = this;
            SetChaseTarget(nearest.transform);
            SetAIState(AIState.Chase);
            onTargetBobber?.Invoke();
        }

        /// <summary>
        /// Swims to the bobber and starts biting once there. Gives up when the rod stops fishing
        /// or targets another fish, unless this fish is hooked and being reeled in.
        /// </summary>
        private void FollowBobber()
        {
            FishingRod rod = _targetBobber.FishingRod;
            if (rod != null && rod.Reeling && rod.CurrentFish == this)
            {
                targetVelocity = Vector2.zero;
                return;
            }
            if (rod == null || !_targetBobber.gameObject.activeInHierarchy || !rod.ReadyForFish || rod.TargetFish != this)
            {
                LoseInterest();
                return;
            }
            if (_biteRoutine == null && DistanceTo(_targetBobber) <= BiteDistance)
            {
                _biteRoutine = StartCoroutine(BiteRoutine(_targetBobber));
            }
        }

        /// <summary>
        /// One to three small nibbles, then a large bite that hooks the fish for the bite window.
        /// A higher attraction rate shortens the waits between bites.
        /// </summary>
        private IEnumerator BiteRoutine(Bobber bobber)
        {
            FishingRod rod = bobber.FishingRod;
            int nibbles = Random.Range(1, 4);
            for (int i = 0; i < nibbles; i++)
            {
                yield return new WaitForSeconds(Random.Range(0.8f, 1.6f) / rod.fishAttractionRate);
                Tug(bobber, 0.04f);
            }

            yield return new WaitForSeconds(Random.Range(0.8f, 1.6f) / rod.fishAttractionRate);
            // The line may have been pulled in while waiting.
            if (rod == null || !rod.ReadyForFish || rod.TargetFish != this)
            {
                _biteRoutine = null;
                yield break;
            }
            Tug(bobber, 0.15f);
            rod.HasFish(this);

            yield return new WaitForSeconds(_biteWindow);
            _biteRoutine = null;
            if (rod != null && rod.CurrentFish == this && !rod.Reeling)
            {
                LoseInterest();
            }
        }

        /// <summary>
        /// Pulls the bobber under the water by depth and lets it back up.
        /// </summary>
        private void Tug(Bobber bobber, float depth)
        {
            if (bobber)
            {
                bobber.transform.DOBlendableMoveBy(new Vector3(0f, 0f, depth), 0.1f).SetLoops(2, LoopType.Yoyo);
            }
        }

        /// <summary>
        /// Lets go of the bobber and its rod, swims off and ignores bobbers for a while.
        /// </summary>
        private void LoseInterest()
        {
            StopBiting();
            if (_targetBobber && _targetBobber.FishingRod != null)
            {
                FishingRod rod = _targetBobber.FishingRod;
                if (rod.TargetFish == this)
                {
                    rod.TargetFish = null;
                }
                if (rod.CurrentFish == this)
                {
                    rod.CurrentFish = null;
                }
            }
            _targetBobber = null;
            _chaseTarget = null;
            _targetInRange = false;
            _ignoreBobbersUntil = Time.time + LoseInterestTime;
            SetAIState(AIState.Wander);
        }

        private void StopBiting()
        {
            if (_biteRoutine != null)
            {
                StopCoroutine(_biteRoutine);
                _biteRoutine = null;
            }
        }

        private float DistanceTo(Bobber bobber)
        {
            return ((Vector2)bobber.transform.position - (Vector2)transform.position).magnitude;
        }
    }
}
