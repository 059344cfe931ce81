/*
 * A Box owns two Klappe flaps, a Lift and one instance of each content model, and drives them as a
 * unit. open picks a content by type code. act derives the box's active and beaten flags from its
 * contents and passes its own transform down to every child. render draws the shell and then each
 * child. isBeaten forwards a hit to every content and charges a penalty when the box held nothing
 * hittable. Once explode sets damaged, act and render return at once, so the box and its children
 * stop updating and are no longer drawn.
 */
using System;
using schwein.scenegraph;
using Tao.OpenGl;
using Tao.FreeGlut;
using Tao.DevIl;

namespace schwein.models
{
    class Box : Model
    {

        /// <summary>
        /// Scratch transforms the constructor uses to place the two flaps and the lift; t gets a
        /// new translation before each use.
        /// </summary>
        private Transformation t = new Transformation();
        private Transformation r = new Transformation();

        private Klappe klappe1;
        private Klappe klappe2;
        private Lift lift;
        private Schwein schwein;
        private Eber eber;
        private Eberwunde eberwunde;
        private Bombenschwein bombenschwein;
        private Kampfeber kampfeber;
        private PowerUpSchwein powerUpSchwein;
        private PowerUpHammer powerUpHammer;
        private PowerUpRepp powerUpRepp;
        
        private int typ = 0;
        private int boxNumber = 0;
        Random rnd = new Random();

        /// <summary>
        /// Milliseconds left of the wobble that isBeaten starts at 3000; act counts it down and
        /// applies no wobble once it reaches zero or below.
        /// </summary>
        private double swingtime = 0;
        /// <summary>
        /// Random yaw shared by all content models opened in the same call, so Eber and Eberwunde
        /// face the same way.
        /// </summary>
        private double rotation = 0;

        public bool beaten = false;
        public bool active = false;

        /// <summary>
        /// Set by explode and never cleared in this class; it makes act and render return early.
        /// </summary>
        public bool damaged = false;

        private Machine machine;

        public Box(int boxNumber, Machine machine) : base("box.obj", "box.mtl")
        {
            this.boxNumber = boxNumber;

            // The modulo cycles the boxes through nine flap materials: box 10 gives 10 % 9 + 1 =
            // 2, which loads klappe2o.mtl and klappe2u.mtl.
            klappe1 = new Klappe(boxNumber, "klappe" + (boxNumber % 9 + 1) + "o.mtl");
            klappe2 = new Klappe(boxNumber, "klappe" + (boxNumber % 9 + 1) + "u.mtl");
            lift = new Lift(boxNumber);
            schwein = new Schwein(boxNumber);
            eber = new Eber(boxNumber);
            eberwunde = new Eberwunde(boxNumber);
            bombenschwein = new Bombenschwein(boxNumber, this);
            kampfeber = new Kampfeber(boxNumber);
            powerUpSchwein = new PowerUpSchwein(boxNumber);
            powerUpHammer = new PowerUpHammer(boxNumber);
            powerUpRepp = new PowerUpRepp(boxNumber);

            t.setTranslate(new Vektor(0, 5, 1));
            klappe1.transform(t);

            t.setTranslate(new Vektor(0, 0, 0));
            lift.transform(t);

            t.setTranslate(new Vektor(0, 5, 1));
            // The second flap gets the same offset as the first plus a half turn about Y, so the
            // two flaps face opposite ways.
            r.setRotateY(Math.PI);
            t.mult(r);
            klappe2.transform(t);

            this.machine = machine;

        }

        public void quickClose() {
            klappe1.quickClose();
            klappe2.quickClose();
            lift.quickClose();
            schwein.quickClose();
            eber.quickClose();
            eberwunde.quickClose();
            bombenschwein.quickClose();
            kampfeber.quickClose();
            powerUpSchwein.quickClose();
            powerUpHammer.quickClose();
            powerUpRepp.quickClose();
        }

        public void explode()
        {
            damaged = true;
            World.registerPartikelsystem(new Explosion(machine.getPosition(boxNumber)));
            return;
        }

        public override void act(double timePassed, Transformation parentTrans)
        {
            if (damaged)
            {
                return;
            }
            Transformation tr = new Transformation();
            Transformation rot = new Transformation();
            Transformation swingTrans = new Transformation();

            // Only the content models count here; flaps and lift moving on their own leave the box
            // inactive.
            if (eber.active || eberwunde.active || schwein.active || bombenschwein.active || kampfeber.active || powerUpSchwein.active || powerUpHammer.active || powerUpRepp.active)
            {
                active = true;
            }
            else
            {
                active = false;
            }

            // Eber and Eberwunde open together, so that pairing counts only when both are beaten,
            // while any one of the other listed contents being beaten is enough.
            if ((eber.beaten && eberwunde.beaten) ||
                  (schwein.beaten || bombenschwein.beaten || powerUpSchwein.beaten || powerUpHammer.beaten || powerUpRepp.beaten))
            {
                beaten = true;
            }
            else
            {
                beaten = false;
            }

            if (swingtime > 0)
            {
                swingtime -= timePassed;
                // Vertical wobble with a 300 ms period whose amplitude falls linearly from 1 to 0:
                // at swingtime 2925, sin(9.75 · 2π) = -1, multiplied by 0.975, gives an offset of
                // -0.975.
                Vektor v = new Vektor(0, Util.sin(swingtime / 300.0 * 2 * Math.PI) * swingtime / 3000.0, 0);
                swingTrans.setTranslate(v);
            }

            // The box's own transform, then the wobble, then the parent; the result is the parent
            // transform every child receives below.
            final_trans = trans.clone();
            final_trans.mult(swingTrans);
            final_trans.mult(parentTrans);

            klappe1.act(timePassed, final_trans);
            klappe2.act(timePassed, final_trans);
            lift.act(timePassed, final_trans);
            schwein.act(timePassed, final_trans);
            eber.act(timePassed, final_trans);
            eberwunde.act(timePassed, final_trans);
            bombenschwein.act(timePassed, final_trans);
            kampfeber.act(timePassed, final_trans);
            powerUpSchwein.act(timePassed, final_trans);
            powerUpHammer.act(timePassed, final_trans);
            powerUpRepp.act(timePassed, final_trans);

        }

        public override void render()
        {
            if (damaged)
            {
                return;
            }
            base.render();
            klappe1.render();
            klappe2.render();
            lift.render();
            schwein.render();
            eber.render();
            eberwunde.render();
            bombenschwein.render();
            kampfeber.render();
            powerUpSchwein.render();
            powerUpHammer.render();
            powerUpRepp.render();
        }

        public void open(int typ)
        {
            // A box whose content is still up ignores the request; active holds the value from the
            // last act.
            if (!active)
            {
                rotation = rnd.NextDouble()*Math.PI*2;
                klappe1.open();
                klappe2.open();
                lift.open();
                this.typ = typ;   
                // Codes: 0 Schwein, 1 Eber with Eberwunde, 2 Bombenschwein, 3 Kampfeber, 4
                // PowerUpHammer, 5 PowerUpSchwein, 6 PowerUpRepp; any other code opens only the
                // flaps and lift.
                switch (typ)
                {
                    case 0:
                        schwein.open(rotation);
                        break;
                    case 1:
                        eber.open(rotation);
                        eberwunde.open(rotation);
                        break;
                    case 2:
                        bombenschwein.open(rotation);
                        break;

                    case 3:
                        kampfeber.open(rotation);
                        break;
                    case 5:
                        powerUpSchwein.open(rotation);
                        break;
                    case 4:
                        powerUpHammer.open(rotation);
                        break;
                    case 6:
                        powerUpRepp.open(rotation);
                        break;
                }
            }
        }

        public void isBeaten()
        {

            swingtime = 3000;

            // Each content checks its own state and reacts only if it is up and not yet beaten;
            // Eber is handed Eberwunde.
            schwein.maybeHit();
            eber.maybeHit(eberwunde);
            eberwunde.maybeHit();
            bombenschwein.maybeHit();
            kampfeber.maybeHit();
            powerUpSchwein.maybeHit();
            powerUpHammer.maybeHit();
            powerUpRepp.maybeHit();
            // A hit on an empty or already beaten box costs the level's health penalty. While hammer
            // time runs it also destroys the box for good.
            if (!active || beaten)
            {
                // active and beaten were set by the last act, not by the maybeHit calls above, so
                // the hit that beats a content is not charged; later hits, once the next act has
                // set beaten, are charged.
                World.status.lowerHealth("falscheBox", 1);
                if ((World.status.getBbTime() > 0))
                {
                    explode();
                }
            }
            
        }
        
        
    }
}
