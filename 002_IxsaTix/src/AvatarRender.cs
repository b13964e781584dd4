/*
 * Animates and renders an avatar into an off-screen render target. BuiltinAnimation wraps a preset
 * AvatarAnimation, swapping gender-specific presets to match the body type, and exposes its bones
 * through the BoneMatrixSourceAnimation base. AvatarRender keeps a list of these animations.
 * Update advances them once the renderer is ready, drops finished ones and copies their bones into
 * a 71-entry transform list. Render then draws the avatar with those bones and the last
 * animation's expression. LoadContent must run before Update or Render, because it creates the
 * renderer, fills the bone list and builds the target.
 */
namespace IxsaTix
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.GamerServices;
    
    /// <summary>
    /// Base for any source of avatar bone matrices. Its Update and ApplyBones do nothing, and
    /// IsDead stays false unless a subclass sets MyTimeIsUp.
    /// </summary>
    public class BoneMatrixSourceAnimation
    {
        protected bool MyTimeIsUp;
        
        public List<int> BonesBeingAffected;
        
        public virtual void Update(TimeSpan elapsedTime)
        {        }
        
        public virtual void ApplyBones(List<Matrix> FinalTransforms)
        {        }
        
        public bool IsDead
        {
            get
            {
                return MyTimeIsUp;
            }
        }
        public BoneMatrixSourceAnimation()
        {
        }
    }
    
    public class BuiltinAnimation : BoneMatrixSourceAnimation
    {
        public AvatarAnimation MyAnimation;
        
        private bool MyLoopingSetting;
        
        public AvatarAnimationPreset MyPreset;
        
        /// <summary>
        /// Each gender-specific preset in the switch is replaced by its counterpart when it does
        /// not match isMale, so a female preset requested for a male avatar plays the male version.
        /// FemaleShocked pairs with MaleSurprised. Presets not listed pass through unchanged.
        /// </summary>
        public BuiltinAnimation(AvatarAnimationPreset preset, bool isMale, bool looping)
        {
            switch (preset)
            {
                case AvatarAnimationPreset.FemaleIdleCheckNails:
                    if ((isMale == true))
                    {
                        preset = AvatarAnimationPreset.MaleIdleCheckHand;
                    }
                    break;
                case AvatarAnimationPreset.MaleIdleCheckHand:
                    if ((isMale == false))
                    {
                        preset = AvatarAnimationPreset.FemaleIdleCheckNails;
                    }
                    break;
                case AvatarAnimationPreset.FemaleIdleShiftWeight:
                    if ((isMale == true))
                    {
                        preset = AvatarAnimationPreset.MaleIdleShiftWeight;
                    }
                    break;
                case AvatarAnimationPreset.MaleIdleShiftWeight:
                    if ((isMale == false))
                    {
                        preset = AvatarAnimationPreset.FemaleIdleShiftWeight;
                    }
                    break;
                case AvatarAnimationPreset.FemaleAngry:
                    if ((isMale == true))
                    {
                        preset = AvatarAnimationPreset.MaleAngry;
                    }
                    break;
                case AvatarAnimationPreset.MaleAngry:
                    if ((isMale == false))
                    {
                        preset = AvatarAnimationPreset.FemaleAngry;
                    }
                    break;
                case AvatarAnimationPreset.FemaleConfused:
                    if ((isMale == true))
                    {
                        preset = AvatarAnimationPreset.MaleConfused;
                    }
                    break;
                case AvatarAnimationPreset.MaleConfused:
                    if ((isMale == false))
                    {
                        preset = AvatarAnimationPreset.FemaleConfused;
                    }
                    break;
                case AvatarAnimationPreset.FemaleLaugh:
                    if ((isMale == true))
                    {
                        preset = AvatarAnimationPreset.MaleLaugh;
                    }
                    break;
                case AvatarAnimationPreset.MaleLaugh:
                    if ((isMale == false))
                    {
                        preset = AvatarAnimationPreset.FemaleLaugh;
                    }
                    break;
                case AvatarAnimationPreset.FemaleShocked:
                    if ((isMale == true))
                    {
                        preset = AvatarAnimationPreset.MaleSurprised;
                    }
                    break;
                case AvatarAnimationPreset.MaleSurprised:
                    if ((isMale == false))
                    {
                        preset = AvatarAnimationPreset.FemaleShocked;
                    }
                    break;
                case AvatarAnimationPreset.FemaleCry:
                    if ((isMale == true))
                    {
                        preset = AvatarAnimationPreset.MaleCry;
                    }
                    break;
                case AvatarAnimationPreset.MaleCry:
                    if ((isMale == false))
                    {
                        preset = AvatarAnimationPreset.FemaleCry;
                    }
                    break;
                case AvatarAnimationPreset.FemaleYawn:
                    if ((isMale == true))
                    {
                        preset = AvatarAnimationPreset.MaleYawn;
                    }
                    break;
                case AvatarAnimationPreset.MaleYawn:
                    if ((isMale == false))
                    {
                        preset = AvatarAnimationPreset.FemaleYawn;
                    }
                    break;
                case AvatarAnimationPreset.FemaleIdleLookAround:
                    if ((isMale == true))
                    {
                        preset = AvatarAnimationPreset.MaleIdleLookAround;
                    }
                    break;
                case AvatarAnimationPreset.MaleIdleLookAround:
                    if ((isMale == false))
                    {
                        preset = AvatarAnimationPreset.FemaleIdleLookAround;
                    }
                    break;
                }
                this.MyPreset = preset;
                this.MyAnimation = new AvatarAnimation(this.MyPreset);
                this.MyLoopingSetting = looping;
        }
        
        /// <summary>
        /// A looping animation never ends. A non-looping one is marked dead once its position
        /// reaches its length, and AvatarRender.Update uses that flag to drop it.
        /// </summary>
        public override void Update(TimeSpan elapsedTime)
        {
            this.MyAnimation.Update(elapsedTime, this.MyLoopingSetting);
            base.Update(elapsedTime);
            if (((!(this.MyLoopingSetting) 
                        && (this.MyAnimation.CurrentPosition >= this.MyAnimation.Length))))
            {
                this.MyTimeIsUp = true;
            }
        }
        
        public override void ApplyBones(List<Matrix> FinalTransforms)
        {
            System.Collections.ObjectModel.ReadOnlyCollection<Matrix> myTransforms = MyAnimation.BoneTransforms;
            // Overwrites every entry of FinalTransforms by index. The animation's bone collection
            // must therefore hold at least as many transforms as the list, which AvatarRender
            // fills with 71.
            for (int i = 0; (i < FinalTransforms.Count); i = (i + 1))
            {
                FinalTransforms[i] = myTransforms[i];
            }
        }
    }
    
    public class AvatarRender
    {
        /// <summary>
        /// 336 by 576 pixels; 336 / 576 = 0.5833333, the aspect ratio given to the projection in
        /// LoadContent.
        /// </summary>
        private const int MyWidth = 336;
        
        private const int MyHeight = 576;
        
        public RenderTarget2D RenderTarget;
        
        private List<BoneMatrixSourceAnimation> ActiveAnimations = new List<BoneMatrixSourceAnimation>();
        
        private AvatarDescription MyDescription;
        
        /// <summary>
        /// This sets capacity only. LoadContent adds the 71 identity matrices that ApplyBones later
        /// overwrites by index.
        /// </summary>
        private List<Matrix> finalBoneTransforms = new List<Matrix>(71);
        
        private AvatarExpression MyExpression;
        
        private float cameraDistance = 3f;
        
        private AvatarRenderer avatarRenderer;
        
        private Matrix world;
        
        private Matrix view;
        
        private Matrix projection;

        /// <summary>
        /// Reads the body type from Description, so a description must already be set, as
        /// LoadContent does.
        /// </summary>
        public void AddAnimation(AvatarAnimationPreset preset, bool looping)
        {
            this.ActiveAnimations.Add(new BuiltinAnimation(preset, this.Description.BodyType == AvatarBodyType.Male, looping));
        }
        
        public AvatarDescription Description
        {
            get
            {
                return MyDescription;
            }
            // Replacing the description disposes the old renderer and builds a new one. Animations
            // already in the list keep the preset that was chosen for the previous body type.
            set
            {
                MyDescription = value;
                if (avatarRenderer != null)
                {
                    avatarRenderer.Dispose();
                }
                avatarRenderer = new AvatarRenderer(MyDescription);
            }
        }
        
        public void LoadContent(GraphicsDevice gd)
        {
            MyDescription = AvatarDescription.CreateRandom();
            avatarRenderer = new AvatarRenderer(MyDescription);
            for (int index = 0; (index < 71); index = (index + 1))
            {
                this.finalBoneTransforms.Add(Matrix.Identity);
            }
            ActiveAnimations.Add(new BuiltinAnimation(AvatarAnimationPreset.MaleIdleShiftWeight, MyDescription.BodyType == AvatarBodyType.Male, true));
            // Half a turn about the Y axis. The projection uses a 42 degree field of view with
            // near and far planes at 0.01 and 200.
            world = Matrix.CreateRotationY(MathHelper.Pi);
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(42f), 0.5833333f, 0.01f, 200f);
            SurfaceFormat fmt = gd.DisplayMode.Format;
            DepthFormat depth = DepthFormat.Depth24;
            // No mipmaps, the display mode's surface format and a 24-bit depth buffer, which
            // Render clears before each draw.
            RenderTarget = new RenderTarget2D(gd, MyWidth, MyHeight, false, fmt, depth);
        }
        
        private void UpdateCamera(GameTime gameTime)
        {
            // The camera sits cameraDistance (3) units out on +Z at height 0.9 and looks at a
            // point at the same height, so the view stays level.
            view = Matrix.CreateLookAt(new Vector3(0f, 0.9f, this.cameraDistance), new Vector3(0f, 0.9f, -1f), Vector3.Up);
        }
        
        public void Update(GameTime gameTime)
        {
            UpdateCamera(gameTime);
            // Matrices are pushed to the renderer every frame, including while it is still
            // loading.
            avatarRenderer.World = world;
            avatarRenderer.View = view;
            avatarRenderer.Projection = projection;
            // Update the animation
            if ((avatarRenderer.State == AvatarRendererState.Ready))
            {
                foreach (BoneMatrixSourceAnimation ani in ActiveAnimations)
                {
                    ani.Update(gameTime.ElapsedGameTime);
                }
            }
            // Remove animations which have expired
            for (int index = 0; (index < ActiveAnimations.Count); )
            {
                if ((ActiveAnimations[index].IsDead == true))
                {
                    ActiveAnimations.RemoveAt(index);
                }
                else
                {
                    index = (index + 1);
                }
            }
            // Update the render transforms
            this.UpdateTransforms();
        }
        
        public void Render()
        {
            GraphicsDevice gd = SharedGlobals.GraphicsDevice;
            gd.SetRenderTarget(RenderTarget);
            // Clears colour to Vector4.Zero and depth to 1, so the avatar is drawn over an empty,
            // fully transparent background.
            gd.Clear(ClearOptions.DepthBuffer | ClearOptions.Target, Vector4.Zero, 1f, 0);
            // Draw
            avatarRenderer.Draw(finalBoneTransforms, MyExpression);
            gd.SetRenderTarget(null);
            // Reset the back buffer
        }
        
        /// <summary>
        /// Animations run in list order, and each BuiltinAnimation writes every bone. The last one
        /// in the list therefore decides both the pose and the expression that Render uses.
        /// </summary>
        private void UpdateTransforms()
        {
            foreach (BoneMatrixSourceAnimation ani in ActiveAnimations)
            {
                BuiltinAnimation bi = ani as BuiltinAnimation;
                if ((bi != null))
                {
                    MyExpression = bi.MyAnimation.Expression;
                }
                ani.ApplyBones(finalBoneTransforms);
            }
        }
        
        /// <summary>
        /// Collects a bone and all its descendants. It scans the indices after the bone and adds
        /// each one whose parent is already collected, which only works when every parent index
        /// comes before its children. For bone 5 with parentBones[6] = 5 and parentBones[7] = 6, it
        /// returns 5, 6, 7.
        /// </summary>
        private List<int> FindInfluencedBones(AvatarBone avatarBone, System.Collections.ObjectModel.ReadOnlyCollection<int> parentBones)
        {
            List<int> bonesToApplyToo = new List<int>();
            bonesToApplyToo.Add(((int)(avatarBone)));
            for (int index = (bonesToApplyToo[0] + 1); (index < parentBones.Count); index = (index + 1))
            {
                if (bonesToApplyToo.Contains(parentBones[index]))
                {
                    bonesToApplyToo.Add(index);
                }
            }
            return bonesToApplyToo;
        }
    }
}
