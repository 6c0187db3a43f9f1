/*
 * Facade over the character's Animator: each public method sets, resets or reads one named
 * parameter, trigger or state. SetMotion also mirrors the Motion value to an optional second
 * animator. The SetIK overloads store limb IK targets, and OnAnimatorIK pushes them to the
 * Animator on every IK pass, so a target stays in effect until it is replaced or cleared.
 */
using UnityEngine;

namespace Player
{
	public class AnimatorController : MonoBehaviour
	{
        public Animator c_animator;
		/// <summary>
		/// Optional second animator. Only SetMotion drives it, and it is skipped when null.
		/// </summary>
		public Animator c_animator_queue;

		[Header("IK Transform")]
		private IK leftHandIK;
		private IK rightHandIK;
		private IK leftFootIK;
        private IK rightFootIK;
		private IK leftElbowIK;
		private IK rightElbowIK;
        private IK leftKneeIK;
        private IK rightKneeIK;


        /// <summary>
        /// Returns the animator to a neutral grounded state by clearing pending triggers and the
        /// bools of other actions, then fires Unlock.
        /// </summary>
        public void UnlockAnim()
		{
            ResetRandom();
            SetMotion(0f);
            ResetButton();
            ActiveOnGround();
            DesactivePullPush();
            DesactiveWake();
            c_animator.ResetTrigger("BigClimb");
            c_animator.ResetTrigger("LockClimb");
            c_animator.ResetTrigger("BigClimb");
            c_animator.SetTrigger("Unlock");
        }

        public void BlockUpdate()
        {
            // Disabling the Animator component stops it from evaluating until ReleaseUpdate
            // enables it again.
            c_animator.enabled = false;
        }

        public void ReleaseUpdate()
        {
            c_animator.enabled = true;
        }

        public void SetRandom(int _nb)
        {
            // Parity picks the variant: 4 gives Random1 and 7 gives Random2. A negative odd value
            // such as -3 has remainder -1, which is not 0, so it also picks Random2.
            c_animator.SetTrigger(_nb % 2 == 0 ? "Random1" : "Random2");
        }

        public void ResetRandom()
        {
            c_animator.ResetTrigger("Random1");
            c_animator.ResetTrigger("Random2");
        }

        public void SetMotion(float _speed)
        {
            c_animator.SetFloat("Motion", _speed);
			if (c_animator_queue != null)
			{
                c_animator_queue.SetFloat("Motion", _speed);
            }
        }

        public void SetDirection(float _angle)
        {
            c_animator.SetFloat("Direction", _angle);
        }

        public void ActiveOnGround()
        {
            c_animator.SetBool("OnGround", true);
        }

        public void ActiveButton()
        {
            c_animator.SetTrigger("Interact");
        }

        public void ResetButton()
        {
            c_animator.ResetTrigger("Interact");
        }

        public void DesactiveOnGround()
        {
            c_animator.SetBool("OnGround", false);
        }



        public void ActiveOnJump()
        {
            c_animator.SetTrigger("Jump");
        }

        public void ActiveBigClimb()
        {
            c_animator.SetTrigger("BigClimb");
        }

        public void ActiveLockClimb()
        {
            c_animator.SetTrigger("LockClimb");
        }

        public void ActiveWake()
        {
            c_animator.SetTrigger("Wake");
        }

        public void DesactiveWake()
        {
            c_animator.ResetTrigger("Wake");
        }

        public void ActivePullPush()
        {
            c_animator.SetBool("PullPush", true);
        }

        public void DesactivePullPush()
        {
            c_animator.SetBool("PullPush", false);
        }

        public void ActiveFixed()
        {
            c_animator.SetTrigger("Fixed");
        }

        /// <summary>
        /// The climb behaviours compare shortNameHash values from these two readers to detect when
        /// layer 0 has moved to a new state.
        /// </summary>
        public AnimatorStateInfo GetNextStateInfo(int layerIndex)
        {
            return c_animator.GetNextAnimatorStateInfo(layerIndex);
        }

        public AnimatorStateInfo GetCurrentStateInfo(int layerIndex)
        {
            return c_animator.GetCurrentAnimatorStateInfo(layerIndex);
        }



        /// <summary>
        /// Stores a hand or foot target for OnAnimatorIK. Calling with only the goal clears it,
        /// because the defaults are no transform and zero weights.
        /// </summary>
        public void SetIK(AvatarIKGoal IKGoal, Transform IK = null, float positionWeight = 0f, float rotationWeight = 0f)
        {
            switch (IKGoal)
            {
                case AvatarIKGoal.LeftFoot:
                    leftFootIK.transform = IK;
                    leftFootIK.positionWeight = positionWeight;
                    leftFootIK.rotationWeight = rotationWeight;
                    break;
                case AvatarIKGoal.RightFoot:
                    rightFootIK.transform = IK;
                    rightFootIK.positionWeight = positionWeight;
                    rightFootIK.rotationWeight = rotationWeight;
                    break;
                case AvatarIKGoal.LeftHand:
                    leftHandIK.transform = IK;
                    leftHandIK.positionWeight = positionWeight;
                    leftHandIK.rotationWeight = rotationWeight;
                    break;
                case AvatarIKGoal.RightHand:
                    rightHandIK.transform = IK;
                    rightHandIK.positionWeight = positionWeight;
                    rightHandIK.rotationWeight = rotationWeight;
                    break;
            }
        }

        /// <summary>
        /// Same for elbow and knee hints, which carry only a position weight.
        /// </summary>
        public void SetIK(AvatarIKHint IKHint, Transform IK = null, float positionWeight = 0f)
        {
            switch (IKHint)
            {
                case AvatarIKHint.LeftElbow:
                    leftElbowIK.transform = IK;
                    leftElbowIK.positionWeight = positionWeight;
                    break;
                case AvatarIKHint.RightElbow:
                    rightElbowIK.transform = IK;
                    rightElbowIK.positionWeight = positionWeight;
                    break;
                case AvatarIKHint.LeftKnee:
                    leftKneeIK.transform = IK;
                    leftKneeIK.positionWeight = positionWeight;
                    break;
                case AvatarIKHint.RightKnee:
                    rightKneeIK.transform = IK;
                    rightKneeIK.positionWeight = positionWeight;
                    break;
            }
        }

        /// <summary>
        /// Position and rotation are sent only when a transform is set, but the weights always are,
        /// so a cleared goal gets weight zero and its stale position has no effect.
        /// </summary>
        private void ApplyIK(AvatarIKGoal IKGoal, IK ik)
        {
            if (ik.transform != null)
            {
                c_animator.SetIKPosition(IKGoal, ik.transform.position);
                c_animator.SetIKRotation(IKGoal, ik.transform.rotation);
            }

            c_animator.SetIKPositionWeight(IKGoal, ik.positionWeight);
            c_animator.SetIKRotationWeight(IKGoal, ik.rotationWeight);
        }

        private void ApplyIK(AvatarIKHint IKHint, IK ik)
        {
            if (ik.transform != null)
            {
                c_animator.SetIKHintPosition(IKHint, ik.transform.position);
            }

            c_animator.SetIKHintPositionWeight(IKHint, ik.positionWeight);
        }

        /// <summary>
        /// Unity calls this during the IK pass of each layer with IK enabled. All eight stored
        /// goals and hints are reapplied every time, because IK values must be set again on each
        /// pass.
        /// </summary>
        void OnAnimatorIK(int layerIndex)
        {
            ApplyIK(AvatarIKHint.RightElbow, rightElbowIK);
            ApplyIK(AvatarIKHint.LeftElbow, leftElbowIK);
            ApplyIK(AvatarIKGoal.LeftHand, leftHandIK);
            ApplyIK(AvatarIKGoal.RightHand, rightHandIK);
            ApplyIK(AvatarIKHint.LeftKnee, leftKneeIK);
            ApplyIK(AvatarIKHint.RightKnee, rightKneeIK);
            ApplyIK(AvatarIKGoal.LeftFoot, leftFootIK);
            ApplyIK(AvatarIKGoal.RightFoot, rightFootIK);
        }
    }
}
