/*
 * Animates a menu pointer drawn as a chain of cogs that slides in from the left or right edge to
 * the selected Cog control, spins while attached and slides back out when the selection leaves.
 * PointTo and LeaveControl only set the target and state. Update advances the slide one step per
 * call. Render draws the chain from the pointer back to the edge it came from. A target chosen
 * while sliding out is picked up once the chain is off screen.
 */
using System;
using Microsoft.Xna.Framework;
using IxviLix.Data;

namespace IxviLix.Menu
{
    public class DialogPointerCog : DialogPointer
    {
        IxviLix.Gfx.Assets assets;

        enum States
        {
            Disconnected,
            Connecting,
            Connected,
            Disconnecting
        }
        States state;

        /// <summary>
        /// Pixels moved per Update: an eighth of the start-to-target distance, positive when
        /// entering from the left and negative from the right.
        /// </summary>
        int toTargetX;
        Point targetPosition;
        Point position;
        bool isFromLeft;
        float rot;

        public DialogPointerCog(IxviLix.Gfx.Assets assets)
            : base()
        {
            this.assets = assets;
            this.state = States.Disconnected;
        }

        public override void PointTo(IxviLix.Menu.Control.Base control)
        {
            // Re-pointing at the same control does nothing; outside Disconnected only the
            // reference changes and the running slide carries on.
            if (this.control != control)
            {
                this.control = control;
                if (this.state == States.Disconnected)
                {
                    StartConnecting();
                }
            }
        }

        public override void LeaveControl()
        {
            if (this.control != null)
            {
                // The control's flag is set true only on reaching Connected, so it is cleared only
                // from there; a pointer still connecting just reverses into Disconnecting.
                if (state == States.Connected)
                {
                    this.control.SetHasDialogPointer(false);
                }
                this.control = null;
                this.state = States.Disconnecting;
            }
        }

        public override void Update(IxviLix.Data.Update update)
        {
            // rotate here
            if (state == States.Connected)
            {
                rot -= .04f;
            }

            switch (state)
            {
                case States.Disconnecting:
                    Boolean movedOffScreen = false;
                    if (isFromLeft)
                    {
                        // toTargetX is positive for a left entry and negative for a right one, so
                        // subtracting it moves the chain back toward its own edge in both
                        // branches.
                        position.X -= toTargetX;
                        if (position.X <= -48)
                        {
                            position.X = -48;
                            movedOffScreen = true;
                        }
                    }
                    else
                    {
                        position.X -= toTargetX;
                        if (position.X > 480)
                        {
                            position.X = 480;
                            movedOffScreen = true;
                        }
                    }
                    if (movedOffScreen)
                    {
                        // A control set by PointTo during the slide-out starts a new approach;
                        // otherwise the pointer rests.
                        if (control != null)
                        {
                            StartConnecting();
                        }
                        else
                        {
                            state = States.Disconnected;
                        }
                    }
                    break;
                case States.Connecting:
                    if (isFromLeft)
                    {
                        position.X += toTargetX;
                        // Clamping stops the last step from overshooting: an icon at X 200 entered
                        // from the left gives target 156, start -48 and step 25, reaching 152
                        // after eight steps and clamping to 156 on the ninth.
                        if (position.X >= targetPosition.X)
                        {
                            position.X = targetPosition.X;
                        }
                    }
                    else
                    {
                        position.X += toTargetX;
                        if (position.X <= targetPosition.X)
                        {
                            position.X = targetPosition.X;
                        }
                    }
                    // Y was set to the target's Y at the start, so only X decides arrival.
                    if (position.X == targetPosition.X && position.Y == targetPosition.Y)
                    {
                        state = States.Connected;
                        control.SetHasDialogPointer(true);
                    }
                    break;
            }
        }


        public override void Render(IxviLix.Gfx.Data gfx)
        {
            // A disconnected pointer is not drawn.
            switch (state)
            {
                case States.Connecting:
                case States.Connected:
                case States.Disconnecting:
                    // render cogs here
                    Microsoft.Xna.Framework.Graphics.Texture2D tex = assets.Tex("menu/cog_48");
                    // Each further cog sits 44 pixels nearer the entry edge, and the loop stops at
                    // the first x outside -48..480, so the cogs fill the gap from the pointer to
                    // the edge.
                    int toTargetCogX = isFromLeft ? (-44) : (+44);
                    float thisRot = rot;
                    int x = position.X - tex.Width / 2;
                    int y = position.Y - tex.Height / 2;
                    Boolean firstCog = true;
                    do
                    {
                        // The sign flip makes neighbouring cogs spin in opposite directions, and
                        // every second cog is offset by a further 19 degrees.
                        float rotAdjust = firstCog ? 0.0f : Microsoft.Xna.Framework.MathHelper.ToRadians(19);
                        IxviLix.Utils.Spr.Do(gfx, tex, x, y, Microsoft.Xna.Framework.Color.White, thisRot + rotAdjust);
                        thisRot = -thisRot;
                        x += toTargetCogX;
                        firstCog = !firstCog;
                    } while (x > -48 && x < 480);
                    break;
            }
        }

        /// <summary>
        /// Needs a non-null control; a control that is not a Cog sends the pointer back to
        /// Disconnected.
        /// </summary>
        void StartConnecting()
        {
            state = States.Connecting;
            Control.Icon icon = control as Control.Icon;
            Control.Cog cog = control as Control.Cog;
            if (cog != null)
            {
                targetPosition = icon.Position;
                isFromLeft = cog.IsIconLeft;
                // The starting rotation mirrors the control cog's own rotation, plus the same 19
                // degree offset used between cogs in the chain.
                rot = -cog.Rotation + Microsoft.Xna.Framework.MathHelper.ToRadians(19);
            }
            else
            {
                this.control = null;
                state = States.Disconnected;
                return;
            }
            // The pointer stops 44 pixels beside the icon, on the side it comes from.
            targetPosition.X += isFromLeft ? (-44) : (+44);
            position.X = isFromLeft ? (-48) : (+480);
            position.Y = targetPosition.Y;
            // Integer division truncates toward zero: entering from the right with target 244
            // gives (244 - 480) / 8 = -29, so exact arrival relies on the clamp in Update.
            toTargetX = (targetPosition.X - position.X) / 8;
        }
    }
}
