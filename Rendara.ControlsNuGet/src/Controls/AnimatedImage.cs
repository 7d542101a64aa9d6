/*
 * An Image that plays a 4-second keyframe animation of scale, rotation and X/Y translation, each
 * in three segments. The constructor builds the animation once from the virtual CreateAnimation,
 * and it is reused. StartAnimation commits it under the handle name "_animation", and
 * StopAnimation aborts by that same name, so the two strings must match. The repeat callback reads
 * Loop at the end of every cycle, so changing Loop mid-run decides whether another cycle starts.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Rendara.ControlsNuGet.Controls
{
    public class AnimatedImage : Image
    {
        /// <summary>
        /// Defaults to true, so a started animation repeats until Loop is set false or
        /// StopAnimation is called.
        /// </summary>
        public static readonly BindableProperty LoopProperty =
                       BindableProperty.Create(nameof(Loop), typeof(bool), typeof(AnimatedImage), true);

        private readonly Animation _animation;

        /// <summary>Initializes a new instance of the <see cref="AnimatedImage" /> class.</summary>
        public AnimatedImage()
        {
            // CreateAnimation runs here, before any derived constructor body, so an override must
            // not rely on fields that a subclass constructor sets.
            _animation = CreateAnimation();
        }

        public bool Loop
        {
            get => (bool)GetValue(LoopProperty);
            set => SetValue(LoopProperty, value);
        }

        /// <summary>Override this method to define a custom animation.</summary>
        protected virtual Animation CreateAnimation()
        {
            // move is the outward swing distance; moveX, moveY and rotateMove are the rebound
            // points reached before settling back to zero.
            const double move = 150, moveX = 50, moveY = 50, rotateMove = 20;

            // These are split points on the 0–1 timeline. With the 4000 ms length used in
            // StartAnimation, the segments run 0–1200, 1200–3200 and 3200–4000 ms.
            var phases = new List<double>
            {
                0.3,
                0.8,
            };

            var mainAnimation = new Animation();

            //animacion escala
            /////////////////
            var scAlfaUp = new Animation(o => Scale = o, 1, 0.5, Easing.Linear);
            // Each segment starts where the previous one ends, so scale goes 1 to 0.5 to 0.8 to 1
            // without jumps.
            var scSuperUp = new Animation(o => Scale = o, 0.5, 0.8, Easing.CubicOut);
            var scNormal = new Animation(o => Scale = o, 0.8, 1, Easing.Linear);
            /////////////////

            //animacion rotacion
            ////------------------///
            var rotAlfa0 = new Animation(v => Rotation = v, 0, -45, Easing.Linear);
            // Rotation goes 0 to -45 to 20 to 0 degrees.
            var rotSuper0 = new Animation(v => Rotation = v, -45, rotateMove, Easing.CubicOut);
            var rotNormal0 = new Animation(v => Rotation = v, rotateMove, 0, Easing.Linear);
            ////------------------///

            //animacion X
            ////------------------///
            var XAlfa0 = new Animation(v => TranslationX = v, 0, -move, Easing.Linear);
            // X goes 0 to -150 to 50 to 0.
            var XSuper0 = new Animation(v => TranslationX = v, -move, moveX, Easing.CubicOut);
            var XNormal0 = new Animation(v => TranslationX = v, moveX, 0, Easing.Linear);
            ////------------------///

            //animacion Y
            ////------------------///
            var YAlfa0 = new Animation(v => TranslationY = v, 0, move, Easing.Linear);
            // Y goes 0 to 150 to 50 to 0.
            var YSuper0 = new Animation(v => TranslationY = v, move, moveY, Easing.CubicOut);
            var YNormal0 = new Animation(v => TranslationY = v, moveY, 0, Easing.Linear);
            ////------------------///

            //parte escala
            mainAnimation.Add(0, phases[0], scAlfaUp);
            mainAnimation.Add(phases[0], phases[1], scSuperUp);
            mainAnimation.Add(phases[1], 1, scNormal);

            //parte rotacion
            mainAnimation.Add(0, phases[0], rotAlfa0);
            mainAnimation.Add(phases[0], phases[1], rotSuper0);
            mainAnimation.Add(phases[1], 1, rotNormal0);

            //parte X
            mainAnimation.Add(0, phases[0], XAlfa0);
            mainAnimation.Add(phases[0], phases[1], XSuper0);
            mainAnimation.Add(phases[1], 1, XNormal0);

            //parte Y
            mainAnimation.Add(0, phases[0], YAlfa0);
            mainAnimation.Add(phases[0], phases[1], YSuper0);
            mainAnimation.Add(phases[1], 1, YNormal0);

            return mainAnimation;
        }

        public void StopAnimation()
        {
            //cancel animation
            this.AbortAnimation(nameof(_animation));
        }

        /// <summary>
        /// Frames are updated every 16 ms over 4000 ms. The ?. only skips Commit when an override
        /// returned null.
        /// </summary>
        public void StartAnimation()
        {
            //si esta habilitado arranca la animacion. Ademas un bucle infinito hasta que se le indique que pare
            _animation?.Commit(this, nameof(_animation), 16, 4000, Easing.Linear, repeat: () => Loop); //4000
        }
    }
}
