// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (the console's sign-in service and
// avatar renderer), which MonoGame lacks and no registry serves. It holds only the members that
// SharedGameBase and AvatarRender call: animations advance by the elapsed time, the renderer is
// always ready, and drawing draws nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>Stand-in: signs nobody in.</summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    public enum AvatarBodyType
    {
        Female,
        Male
    }

    public class AvatarDescription
    {
        private static readonly Random MyRandom = new Random();

        public AvatarBodyType BodyType { get; private set; }

        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription { BodyType = (AvatarBodyType)MyRandom.Next(2) };
        }
    }

    public enum AvatarRendererState
    {
        Loading,
        Ready,
        Unavailable
    }

    public struct AvatarExpression
    {
    }

    public enum AvatarBone
    {
        Root
    }

    public enum AvatarAnimationPreset
    {
        FemaleIdleCheckNails,
        MaleIdleCheckHand,
        FemaleIdleShiftWeight,
        MaleIdleShiftWeight,
        FemaleAngry,
        MaleAngry,
        FemaleConfused,
        MaleConfused,
        FemaleLaugh,
        MaleLaugh,
        FemaleShocked,
        MaleSurprised,
        FemaleCry,
        MaleCry,
        FemaleYawn,
        MaleYawn,
        FemaleIdleLookAround,
        MaleIdleLookAround
    }

    /// <summary>Stand-in: draws nothing and is ready at once.</summary>
    public class AvatarRenderer : IDisposable
    {
        public Matrix World;
        public Matrix View;
        public Matrix Projection;

        public AvatarRenderer(AvatarDescription description)
        {
        }

        public AvatarRendererState State
        {
            get { return AvatarRendererState.Ready; }
        }

        public void Draw(IList<Matrix> boneTransforms, AvatarExpression expression)
        {
        }

        /// <summary>Holds nothing to release.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>Stand-in: every preset lasts two seconds and holds all 71 bones at identity.</summary>
    public class AvatarAnimation
    {
        public AvatarAnimation(AvatarAnimationPreset preset)
        {
            BoneTransforms = new ReadOnlyCollection<Matrix>(Enumerable.Repeat(Matrix.Identity, 71).ToList());
        }

        public TimeSpan Length
        {
            get { return TimeSpan.FromSeconds(2); }
        }

        public TimeSpan CurrentPosition { get; private set; }

        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }

        public AvatarExpression Expression { get; private set; }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan position = CurrentPosition + elapsedAnimationTime;
            CurrentPosition = loop ? TimeSpan.FromTicks(position.Ticks % Length.Ticks) : (position < Length ? position : Length);
        }
    }
}
