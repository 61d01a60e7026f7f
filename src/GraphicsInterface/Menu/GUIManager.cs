/*
 * Scene-wide registry of menu presenters, keyed by MenuName. Awake stores this object as the
 * static Instance and registers every GUIMenuPresenterBase that Unity has loaded, inactive ones
 * included, so this Awake must run before other code uses Instance. Show and hide requests by
 * name, type or instance are forwarded to the matching presenter and silently do nothing when no
 * name matches. GetMenu throws in that case instead.
 */
using System;
using System.Collections.Generic;
using GraphicsInterface.Menu.Base;
using UnityEngine;

namespace GraphicsInterface.Menu
{
    public class GUIManager : MonoBehaviour
    {
        private static GUIManager _instance;

        public static GUIManager Instance => _instance;

        private readonly Dictionary<string, GUIMenuPresenterBase> guiMenus = new Dictionary<string, GUIMenuPresenterBase>();

        void Awake()
        {
            // A later GUIManager's Awake replaces this reference.
            _instance = this;

            var menus = Resources.FindObjectsOfTypeAll<GUIMenuPresenterBase>();
            foreach (var menu in menus)
            {
                RegisterMenu(menu.MenuName, menu);
            }
        }

        /// <summary>
        /// Register the menu
        /// </summary>
        /// <param name="menuName">Menu name (e.g. CreditsMenuPresenter)</param>
        /// <param name="menuPresenter">Menu game object</param>
        public void RegisterMenu(string menuName, GUIMenuPresenterBase menuPresenter)
        {
            // Duplicate names are ignored, so every lookup reaches the first presenter registered
            // under a name.
            if (!guiMenus.ContainsKey(menuName))
            {
                guiMenus.Add(menuName, menuPresenter);
            }
        }

        public void ShowMenu(string menuName)
        {
            if (guiMenus.TryGetValue(menuName, out var value))
            {
                value.Show();
            }
        }

        public void ShowMenu(Type type)
        {
            // Matches a menu only while its MenuName equals the bare type name, which holds unless
            // a subclass overrides MenuName.
            ShowMenu(type.Name);
        }
        
        public void ShowMenu<TMenu>() where TMenu : GUIMenuPresenterBase
        {
            ShowMenu(typeof(TMenu));
        }

        public void HideMenu(string menuName)
        {
            if (guiMenus.TryGetValue(menuName, out var value))
            {
                value.Hide();
            }
        }

        public void HideMenu(GUIMenuPresenterBase menu)
        {
            HideMenu(menu.MenuName);
        }

        private T GetMenu<T>(string menuName) where T : GUIMenuPresenterBase
        {
            if (guiMenus.TryGetValue(menuName, out var value))
            {
                // Throws InvalidCastException if the menu registered under this name is not a T.
                return (T) value;
            }

            throw new KeyNotFoundException();
        }

        public T GetMenu<T>() where T : GUIMenuPresenterBase
        {
            return GetMenu<T>(typeof(T).Name);
        }
    }
}
