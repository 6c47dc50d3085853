// Stand-in for the InControl input plug-in: named actions bound to keyboard keys and read from the
// engine's Input, one- and two-axis actions built from them, rebinding by listening for the next key,
// and Save/Load of the bindings as text. The rest of its types are in src/InControl/InControlTypes.cs.
// Plain replacement so the game's scripts run here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using UnityEngine;

namespace InControl
{
    /// <summary>The keyboard keys a binding may name. Key0..Key9 are the digit row.</summary>
    public enum Key
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Key0, Key1, Key2, Key3, Key4, Key5, Key6, Key7, Key8, Key9,
        LeftArrow, RightArrow, UpArrow, DownArrow,
        Escape, Return, Tab, Backspace, Space, Equals, Minus,
    }

    /// <summary>What an action is bound to. Two sources are equal when they name the same input.</summary>
    public abstract class BindingSource
    {
        /// <summary>The text Save writes for it.</summary>
        public abstract string Name { get; }

        internal abstract bool IsHeld { get; }
        internal abstract bool WentDown { get; }
        internal abstract bool WentUp { get; }

        public abstract bool Equals(BindingSource other);

        public override bool Equals(object other) { return Equals(other as BindingSource); }
        public override int GetHashCode() { return Name.GetHashCode(); }

        public static bool operator ==(BindingSource a, BindingSource b)
        {
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        }

        public static bool operator !=(BindingSource a, BindingSource b) { return !(a == b); }
    }

    public class KeyBindingSource : BindingSource
    {
        public Key Control { get; private set; }

        public KeyBindingSource(Key key) { Control = key; }

        public override string Name { get { return Control.ToString(); } }

        internal override bool IsHeld { get { return Input.GetKey(ToKeyCode(Control)); } }
        internal override bool WentDown { get { return Input.GetKeyDown(ToKeyCode(Control)); } }
        internal override bool WentUp { get { return Input.GetKeyUp(ToKeyCode(Control)); } }

        public override bool Equals(BindingSource other)
        {
            return other is KeyBindingSource && ((KeyBindingSource)other).Control == Control;
        }

        /// <summary>The engine's key of the same name; the digits are its Alpha0..Alpha9.</summary>
        public static KeyCode ToKeyCode(Key key)
        {
            string name = key.ToString();
            if (name.Length == 4 && name.StartsWith("Key")) name = "Alpha" + name[3];
            return (KeyCode)Enum.Parse(typeof(KeyCode), name);
        }
    }

    public class BindingListenOptions
    {
        public bool AllowDuplicateBindingsPerSet = false;
        /// <summary>0 means no limit; past it the oldest binding goes.</summary>
        public int MaxAllowedBindings = 0;
        /// <summary>Offered each key found while listening; false refuses it (listening goes on).</summary>
        public Func<PlayerAction, BindingSource, bool> OnBindingFound;
        /// <summary>Asked when the key is bound elsewhere in the set and duplicates are not allowed; true takes it.</summary>
        public Func<PlayerAction, BindingSource, bool> OnDuplicateBindingFound;
    }

    /// <summary>An input device. Only named by the listener and control-source interfaces; there are no devices here.</summary>
    public class InputDevice
    {
    }

    /// <summary>A named action, pressed while any of its bindings is held.</summary>
    public class PlayerAction
    {
        internal List<BindingSource> mBindings = new List<BindingSource>();

        public string Name { get; private set; }
        public PlayerActionSet Owner { get; private set; }

        internal PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name;
            Owner = owner;
        }

        public ReadOnlyCollection<BindingSource> Bindings { get { return mBindings.AsReadOnly(); } }

        public bool IsPressed { get { return mBindings.Exists(b => b.IsHeld); } }

        /// <summary>The frame the action goes down: a bound key went down and no other bound key was held already.</summary>
        public bool WasPressed { get { return mBindings.Exists(b => b.WentDown) && !mBindings.Exists(b => b.IsHeld && !b.WentDown); } }

        /// <summary>The frame the action goes up: a bound key went up and none is held.</summary>
        public bool WasReleased { get { return mBindings.Exists(b => b.WentUp) && !IsPressed; } }

        public float Value { get { return IsPressed ? 1f : 0f; } }

        public void AddDefaultBinding(Key key) { AddBinding(new KeyBindingSource(key)); }

        /// <summary>False when the action has that binding already.</summary>
        public bool AddBinding(BindingSource binding)
        {
            if (mBindings.Contains(binding)) return false;
            mBindings.Add(binding);
            return true;
        }

        public void ClearBindings() { mBindings.Clear(); }

        /// <summary>The next key that goes down is offered as a binding (see PlayerActionSet.Update).</summary>
        public void ListenForBinding() { Owner.mListening = this; }

        public void StopListeningForBinding()
        {
            if (IsListeningForBinding) Owner.mListening = null;
        }

        public bool IsListeningForBinding { get { return Owner.mListening == this; } }
    }

    public class PlayerOneAxisAction
    {
        PlayerAction mNegative, mPositive;

        internal PlayerOneAxisAction(PlayerAction negative, PlayerAction positive)
        {
            mNegative = negative;
            mPositive = positive;
        }

        public float Value { get { return mPositive.Value - mNegative.Value; } }
    }

    public class PlayerTwoAxisAction
    {
        PlayerAction mLeft, mRight, mDown, mUp;

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            mLeft = negativeX;
            mRight = positiveX;
            mDown = negativeY;
            mUp = positiveY;
        }

        public Vector2 Value { get { return new Vector2(mRight.Value - mLeft.Value, mUp.Value - mDown.Value); } }
    }

    /// <summary>
    /// A set of actions. Listening for a binding is polled by Update, which the host calls once a
    /// frame (after the frame has run, while the key's down state holds).
    /// </summary>
    public abstract class PlayerActionSet
    {
        List<PlayerAction> mActions = new List<PlayerAction>();
        internal PlayerAction mListening;

        public BindingListenOptions ListenOptions = new BindingListenOptions();


        public PlayerAction CreatePlayerAction(string name)
        {
            PlayerAction action = new PlayerAction(name, this);
            mActions.Add(action);
            return action;
        }

        public PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negative, PlayerAction positive)
        {
            return new PlayerOneAxisAction(negative, positive);
        }

        public PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            return new PlayerTwoAxisAction(negativeX, positiveX, negativeY, positiveY);
        }

        /// <summary>Host-facing: offers the key that went down this frame to the listening action, if any.</summary>
        public void Update()
        {
            if (mListening == null) return;
            foreach (Key key in Enum.GetValues(typeof(Key)))
            {
                if (key != Key.None && Input.GetKeyDown(KeyBindingSource.ToKeyCode(key)))
                {
                    Offer(mListening, new KeyBindingSource(key));
                    return;
                }
            }
        }

        void Offer(PlayerAction action, BindingSource binding)
        {
            BindingListenOptions options = ListenOptions;
            if (options.OnBindingFound != null && !options.OnBindingFound(action, binding)) return;

            if (!options.AllowDuplicateBindingsPerSet && mActions.Exists(a => a.mBindings.Contains(binding))
                && (options.OnDuplicateBindingFound == null || !options.OnDuplicateBindingFound(action, binding))) return;

            action.AddBinding(binding);
            while (options.MaxAllowedBindings > 0 && action.mBindings.Count > options.MaxAllowedBindings)
            {
                action.mBindings.RemoveAt(0);
            }
            action.StopListeningForBinding();
        }

        /// <summary>One line per action: "Name=Key1,Key2".</summary>
        public string Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (PlayerAction action in mActions)
            {
                text.Append(action.Name).Append('=');
                text.Append(string.Join(",", action.mBindings.ConvertAll(b => b.Name))).Append('\n');
            }
            return text.ToString();
        }

        /// <summary>Clears every action's bindings, then binds the keys each line names; lines of unknown actions are skipped.</summary>
        public void Load(string data)
        {
            foreach (PlayerAction action in mActions) action.ClearBindings();

            foreach (string line in data.Split('\n'))
            {
                int eq = line.IndexOf('=');
                PlayerAction action = eq < 0 ? null : mActions.Find(a => a.Name == line.Substring(0, eq));
                if (action == null) continue;
                foreach (string key in line.Substring(eq + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    action.AddBinding(new KeyBindingSource((Key)Enum.Parse(typeof(Key), key)));
                }
            }
        }
    }
}
