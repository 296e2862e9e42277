// InterfaceController's menu prefabs, as made in the editor (shared/GAPS.md §5): each holds its
// window script, the children the script looks up by name, the texts it writes, its buttons (box
// colliders, apart from each other in the menu's own space) and its tags.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Menus
{
    /// <summary>
    /// Close puts each close button at (Right, Top) = (2.4, 4.4) in the menu's own space. The
    /// out-of-moves menu uses Right with its own height of 2.2.
    /// </summary>
    const float Top = 4.4f, Right = 2.4f;

    /// <summary>
    /// Creates every menu prefab field of InterfaceController. The row prefabs come first because
    /// the list menus store them. The top-list prefabs are assigned to ic before the level-details,
    /// complete and failed menus, whose callbacks read those fields back from ic.
    /// </summary>
    public static void Fill(InterfaceController ic)
    {
        // Facebook: the rows of the lists, the top lists, sign-in and its answers, the lists and their "Off" menus
        GameObject friendRow = Row<FBFriendRow>("fb_friend_row", r => { Build.Sprite("b_checkbox_on", r, -0.6f, 0); Build.Sprite("coins_check", r, 0.6f, 0.3f); Build.Sprite("coins", r, 0.6f, -0.3f); });
        // The top row carries its rank number, its score, a box and a portrait frame on top of the
        // common row parts that Row adds.
        GameObject topRow = Row<FBFriendTopRow>("fb_friend_toprow", r => { Build.Text("number", r, "", -0.7f, 0.5f); Build.Text("scores", r, "", 0, -0.7f); Build.Sprite("b_box", r, 0.6f, 0.5f); Build.Sprite("fb_portraitframe", r); });
        GameObject topRowInvite = Row<FBFriendTopRowInvite>("fb_friend_toprow_invite", r => { Build.Sprite("b_box", r, 0.6f, 0.5f); Build.Sprite("b_box_plus", r, 0.6f, 0.5f); Build.Sprite("fb_portraitframe", r); });
        // A single message-row prefab, later stored in all four of the mail menu's row fields.
        GameObject messageRow = Row<FBMessageRow>("fb_message_row", r => Build.Sprite("bb_heart", r, 0.6f, 0));
        ic.FBfeedLink = "https://games.example/sweetcandymania"; ic.FBfeedPicture = "https://games.example/sweetcandymania/icon.png";
        // Three top-list variants share the same two row prefabs. Only this one has listOn false
        // and gets connect and share buttons at x -1.2 and 1.2.
        ic.toplistOffMenu = TopList("fb_m_toplist_off", false, topRow, topRowInvite, p => { B("b_connect", p, -1.2f, 0); B("b_share", p, 1.2f, 0); });
        ic.toplistOnDetailsMenu = TopList("fb_m_toplist_details", true, topRow, topRowInvite, p => B("b_invite", p, 0, -1.3f));
        ic.toplistOnCompleteMenu = TopList("fb_m_toplist_complete", true, topRow, topRowInvite, p => { B("b_invite", p, -1.2f, -1.3f); B("b_share", p, 1.2f, -1.3f); });
        // Portrait gives this prefab the "portrait" mesh child and the "portrait_default" sprite.
        ic.topfriendlevel = Build.Prefab("fb_friend_toplevel", p => { Build.Add<FBFriendTopLevelPortrait>(p).idUser = ""; Portrait(p); });
        // The connecting menu passes no build callback, so Menu adds only the art, the script and
        // the tag "m_connecting".
        ic.connectingMenu = Menu<FBMenuConnecting>("fb_m_connecting", null, "m_connecting");
        // Both "b_ok" buttons are tagged with their own name, which the other B buttons leave
        // untagged.
        ic.connectMenu = Menu<FBMenuConnected>("fb_m_connected", (p, m) => B("b_ok", p, 0, -1.5f, "b_ok"));
        ic.disconnectMenu = Menu<FBMenuDisconnected>("fb_m_disconnected", (p, m) => B("b_ok", p, 0, -1.5f, "b_ok"));
        // The invite menu's list scrolls: List(p, true) puts a 6 x 6 collider on the menu root.
        ic.inviteMenu = Menu<FBMenuInviteFriends>("fb_m_invitefriends", (p, m) =>
        {
            m.friendRow = friendRow;
            List(p, true);
            Build.Text("earned_count", p, "0", -1.5f, 3.6f);
            // i * 1.2 - 1.2 places the three random portraits at x 0, 1.2 and 2.4, on the same
            // line as earned_count at x -1.5.
            for (int i = 1; i <= 3; i++) { GameObject r = Build.Obj("random_portrait" + i, p, i * 1.2f - 1.2f, 3.6f); Build.Add<PortraitRandom>(r); Portrait(r); }
        });
        ic.askMenu = Menu<FBMenuAskFriends>("fb_m_asklives", (p, m) => { m.friendRow = friendRow; List(p, false); });
        ic.askKeyMenu = Menu<FBMenuAskKeyFriends>("fb_m_askkey", (p, m) => { m.friendRow = friendRow; List(p, false); });
        ic.sendMenu = Menu<FBMenuSendLives>("map_m_sendlives", (p, m) => { m.friendRow = friendRow; List(p, true); });
        ic.mailMenu = Menu<FBMenuMail>("fb_m_mail", (p, m) =>
        {
            // The chained assignment stores the one message row in all four row fields.
            m.messageSendRow = m.messageAskRow = m.messageSendKeyRow = m.messageAskKeyRow = messageRow;
            // The mail menu builds its own list parts: a list camera, a rows pivot and a close
            // button. It has an accept-all button in place of select-all and send.
            Build.Obj("CameraList", p); Build.Obj("rows_pivot", p); Close(p); B("b_acceptall", p, 0, -3.6f);
        });
        // Each "Off" menu is the same shape: a close button plus a connect button at (0, -1.5).
        ic.inviteMenuOff = Menu<FBMenuInviteFriendsOff>("fb_m_invitefriends_off", (p, m) => Connect(p));
        ic.sendMenuOff = Menu<FBMenuSendLivesOff>("fb_m_sendlives_off", (p, m) => Connect(p));
        ic.mailMenuOff = Menu<FBMenuMailOff>("fb_m_mail_off", (p, m) => Connect(p));
        ic.permissionFriendsMenu = Menu<FBMenuPermissionsFriendsOff>("fb_m_permissions_off", (p, m) => Connect(p));

        // the map's menus: level details, energy, coins, store, settings, location, chests, pre-level boosters
        ic.levelDetailsMenu = Menu<MenuLevelDetais>("map_m_leveldetails", (p, m) =>
        {
            // The off and permission-off top lists are the same prefab. Details uses the variant
            // with only an invite button.
            m.toplistoff = m.toplistpermissionoff = ic.toplistOffMenu; m.topliston = ic.toplistOnDetailsMenu;
            // Stars(p, null) leaves the stars without a clip. Tasks(p, 1.8f, false) gives ten task
            // pivots with no count children.
            Close(p); Level(p); Stars(p, null); Tasks(p, 1.8f, false);
            // i * 1.5 - 3.75 gives -2.25, -0.75, 0.75 and 2.25: four booster pivots centred on x
            // 0.
            for (int i = 1; i <= 4; i++) Build.Obj("pivot_booster_" + i, p, i * 1.5f - 3.75f, 0.2f);
            // The play button at (0, -1.4) gets a child sprite just in front of it, and that child
            // is what the next lines animate.
            GameObject pivot = Build.Sprite("b_play_pivot", B("b_play", p, 0, -1.4f), 0, 0, -0.05f);
            // State 1 of "StateButton" plays a 0.3 s clip whose ClickAnimEnd event sits at its
            // end, because Build.Clip puts every event at the clip's length.
            Build.Add<Animator>(pivot).AddState("StateButton", 1, Build.Clip("b_play_click", 0.3f, "ClickAnimEnd"));
            // The button's MenuButton points at the menu root p, not at the button.
            Build.Add<MenuButton>(pivot).parentMenu = p;
            Build.Obj("m_menu_toplist", p, 0, -3.4f);
        }, "menu_level_details");
        ic.energyMenu = Menu<MenuEnergy>("map_m_energy", (p, m) =>
        {
            Close(p); Build.Text("textTimerEnergy", p, "", 0, 2.5f);
            // The price text is a child of the buy-lives sprite, 0.6 to its right.
            Build.Text("price", Build.Sprite("map_m_buylives", p, 0, 1.2f), "10", 0.6f, 0);
            B("b_buy", p, 0, -0.2f);
            GameObject ask = B("fb_b_askfriends", p, 0, -1.6f);
            Build.Text("text_ask", ask, "Ask friends", 0.3f, 0); Build.Sprite("b_facebook", ask, -0.6f, 0);
        });
        // This menu's close button is named "close", not "b_close".
        ic.energyAddedMenu = Menu<MenuEnergyAdded>("map_m_energyadded", (p, m) => { Close(p, "close"); B("b_continue", p, 0, -1.5f); });
        ic.earnedCoinsMenu = Menu<MenuEarnedCoins>("map_m_earnedcoins", (p, m) => { Build.Text("text_earned", p, "", 0, 1); B("b_ok", p, 0, -1.5f); });
        ic.BuyCoinsMenu = Menu<MenuBuyCoins>("map_m_buycoins", (p, m) => { Build.Text("text_earned", p, "", 0, 1); B("b_ok", p, 0, -1.5f); });
        ic.storeMenu = Menu<MenuStore>("map_m_store", (p, m) =>
        {
            // The store's close button keeps its default name and is also tagged "b_close".
            Close(p, "b_close", "b_close");
            // Four buy buttons at y 2.4, 1.0, -0.4 and -1.8, each tagged with its own name, above
            // the video button at -3.2.
            for (int i = 1; i <= 4; i++) B("b_buy" + i, p, 0, 3.8f - 1.4f * i, "b_buy" + i);
            B("b_buygoldVideo", p, 0, -3.2f);
        });
        ic.settingsMenu = Menu<MenuSettings>("map_m_settings", (p, m) =>
        {
            Close(p); Sound(p); B("b_mainmenu", p, 0, 0);
            // The disconnect button is labelled "Connect".
            Build.Text("text", B("fb_b_disconnect", p, 0, -1.5f), "Connect", 0.3f, 0);
        });
        ic.rateusMenu = Menu<MenuRateUs>("map_m_rateus", (p, m) => { Close(p); B("b_rateus", p, 0, -1.5f); });
        ic.locationMenu = Menu<MenuLocation>("map_m_location", (p, m) =>
        {
            Close(p);
            GameObject text = Build.Sprite("m_location", p, 0, 3);
            Build.Text("textTime", text, "", 0, 0.4f); Build.Text("textRecharge", text, "", 0, -0.4f);
            for (int i = 1; i <= 3; i++)
            {
                // Keys at x -1.5, 0 and 1.5. Each key holds a portrait mesh and three overlapping
                // state sprites at the same point.
                GameObject key = Build.Sprite("key" + i, p, i * 1.5f - 3, 1.4f);
                Build.Add<MeshRenderer>(Build.Obj("portrait", key, 0, 0, -0.05f));
                foreach (string s in new[] { "portraitlock", "portraitunlock", "portraitdefault" }) Build.Sprite(s, key, 0, 0, -0.1f);
            }
            GameObject search = B("b_search", p, 0, -0.2f);
            Build.Sprite("back_button", search, 0, 0, 0.05f); Build.Text("text", search, "Search", 0.3f, 0);
            Build.Text("price", B("b_buy", p, -1.2f, -1.8f), "12", 0.3f, 0);
            B("b_askfriends", p, 1.2f, -1.8f); B("b_ok", p, 0, -3.2f);
        }, "m_location");
        // The three chest menus differ only in name.
        ic.chestBoosterMenu = new GameObject[3];
        for (int i = 0; i < ic.chestBoosterMenu.Length; i++)
            ic.chestBoosterMenu[i] = Menu<MenuChestBooster>("map_m_chestbooster" + (i + 1), (p, m) => B("b_ok", p, 0, -1.5f));
        ic.boosterLevMenu = new GameObject[3];
        for (int i = 0; i < ic.boosterLevMenu.Length; i++)
            ic.boosterLevMenu[i] = Menu<MenuBoosterLev>("map_m_boosterlev" + (i + 1), (p, m) => { m.numbooster = i + 1; Close(p); Price(p, "b_buy", "10"); });
        ic.portrait_me = Build.Prefab("portrait_me", p => { Build.Add<PortraitMe>(p); Build.Add<TransporterComp>(p); Portrait(p); });

        // the round's menus: pause, exit, out of moves, boosters, the cat's win, complete and failed, the double-coins ad
        ic.pauseMenu = Menu<MenuPause>("round_m_pause", (p, m) => { Close(p); Sound(p); B("b_back_to_game", p, 0, 0); B("b_quit_level", p, 0, -1.5f); });
        ic.exitMenu = Menu<MenuExit>("round_m_exit", (p, m) => { Close(p); B("b_exit", p, 0, -1.5f); });
        // The out-of-moves close button sits at (2.4, 2.2) instead of at Top. The buy-five-moves
        // button carries the price 9.
        ic.outofmovesMenu = Menu<MenuOutOfMoves>("round_m_outofmoves", (p, m) => { B("b_close", p, Right, 2.2f); Build.Text("price", B("b_buy5moves", p, 1.2f, -1.5f), "9", 0.3f, 0); });
        // Eight booster menus, named round_m_booster1 to round_m_booster8.
        ic.boosterMenu = new GameObject[8];
        for (int i = 0; i < ic.boosterMenu.Length; i++)
            ic.boosterMenu[i] = Menu<MenuBooster>("round_m_booster" + (i + 1), (p, m) =>
            {
                m.numbooster = i + 1; Close(p); Price(p, "b_buy", "10");
                GameObject text = Build.Sprite("m_booster", p, 0, 1.5f);
                Build.Text("textTime", text, "", 0, 0.3f); Build.Text("textRecharge", text, "", 0, -0.3f);
            });
        ic.catwin = Build.Prefab("round_catwin", p => { Build.Add<SpriteRenderer>(p, s => s.sprite = new Sprite("round_catwin")); Build.Add<CharacterCatWin>(p); });
        ic.completeMenu = Menu<MenuComplete>("round_m_complete", (p, m) =>
        {
            m.toplistoff = m.toplistpermissionoff = ic.toplistOffMenu; m.topliston = ic.toplistOnCompleteMenu;
            // The star particles and, below, the coin sparks are prefabs of their own, each with a
            // sprite named after itself.
            m.SecondsToRollScore = 1; m.ParticlesOnStars = Build.Prefab("particles_star", q => Build.Add<SpriteRenderer>(q, s => s.sprite = new Sprite("particles_star")));
            // The complete menu's stars get a 0.5 s "star" clip, held with playAutomatically off
            // until the code plays it.
            Close(p); Level(p); Stars(p, Build.Clip("star", 0.5f));
            Build.Text("text_score", p, "0", 0, 1.8f);
            // The coins area is a button with a 2.4 x 0.8 collider, so the X2Button inside it is
            // hit through this collider.
            GameObject coins = Build.Button("menu_complete_coins", p, 0, 0.6f, -0.1f, 2.4f, 0.8f);
            Build.Add<menu_complete_coins_double>(coins, c =>
            {
                c.CoinsEarned = 10; c.SecondsForFirstAnim = c.SecondsForSecondAnim = 1;
                c.SparcsCoins = Build.Prefab("sparcs_coins", q => Build.Add<SpriteRenderer>(q, s => s.sprite = new Sprite("sparcs_coins")));
            });
            Build.Text("textCoins", coins, "0", -0.6f, 0); Build.Sprite("X2Button", coins, 0.7f, 0, -0.05f); Build.Obj("SparcsPoint", coins);
            B("b_replay", p, -1.2f, -1); B("b_next", p, 1.2f, -1);
            Build.Obj("m_menu_toplist", p, 0, -3);
        });
        ic.failedMenu = Menu<MenuFailed>("round_m_failed", (p, m) =>
        {
            m.toplistoff = m.toplistpermissionoff = ic.toplistOffMenu; m.topliston = ic.toplistOnDetailsMenu;
            // The failed menu's task pivots sit at y 2.2, and each gets a "pivot_task_count" child
            // 0.8 below it.
            Close(p); Level(p); Tasks(p, 2.2f, true); B("b_reply", p, 0, 0);
            Build.Obj("m_menu_toplist", p, 0, -3);
        });
        // The double-reward and no-video menus are found through their tags "AdConfirm" and
        // "AdNotAvalible".
        ic.MenuDoubleRewardObj = Menu<MenuDoubleReward>("m_double_reward", (p, m) =>
        {
            Close(p); Build.Text("text_coinsWas", p, "", -1, 1); Build.Text("text_coinDoubled", p, "", 1, 1); B("b_watch", p, 0, -1.5f);
        }, "AdConfirm");
        ic.MenuNoVideoAdsAvalible = Menu<Menu_ad_not_Avalible>("m_no_video_ads", (p, m) => Close(p), "AdNotAvalible");
    }

    // a menu prefab: its script, its art on the root and its tag; a MenuWindow's animation list is set but
    // empty, so that the window takes GameController.menuAnimationRefferences
    static GameObject Menu<T>(string name, Action<GameObject, T> build, string tag = null) where T : MonoBehaviour
    {
        // Every window prefab is built this way. T must be a MonoBehaviour. The MenuWindow setup
        // applies only when the added script derives from MenuWindow.
        return Build.Prefab(name, p =>
        {
            // The tag is set only when one is given. Untagged menus keep whatever tag the new
            // object starts with.
            if (tag != null) p.tag = tag;
            // The menu's own art is a blank sprite carrying the menu's name.
            Build.Add<SpriteRenderer>(p, s => s.sprite = new Sprite(name));
            // Build.Add returns an existing T if one is on the object, so each menu ends up with a
            // single script.
            T script = Build.Add<T>(p);
            if (script is MenuWindow)
            {
                EnumAnimations anims = new EnumAnimations();
                // Build.Serialized walks up the base classes for a private field. It throws
                // ArgumentException if "refList" or "_animList" is missing, which stops the whole
                // prefab build.
                Build.Serialized(anims, "refList", new MenuAnimationRefferences { _refferences = new List<MenuAnimationStruct>() });
                Build.Serialized(script, "_animList", anims);
            }
            // The build callback runs last, so it can rely on the script, art and tag being in
            // place and can set the script's fields.
            if (build != null) build(p, script);
        });
    }

    /// <summary>
    /// Buttons sit at z -0.1, in front of the menu art, with Build.Button's default 1 x 1 collider.
    /// </summary>
    static GameObject B(string name, GameObject parent, float x, float y, string tag = null)
    {
        GameObject b = Build.Button(name, parent, x, y, -0.1f);
        if (tag != null) b.tag = tag;
        return b;
    }

    static GameObject Close(GameObject p, string name = "b_close", string tag = null) { return B(name, p, Right, Top, tag); }

    /// <summary>
    /// A close button plus a connect button centred at y -1.5.
    /// </summary>
    static void Connect(GameObject p) { Close(p); B("b_connect", p, 0, -1.5f); }

    /// <summary>
    /// The price text is a child of the button, 0.3 right of its centre. The button itself is
    /// centred at (0, -1.5).
    /// </summary>
    static void Price(GameObject p, string button, string price) { Build.Text("price", B(button, p, 0, -1.5f), price, 0.3f, 0); }

    /// <summary>
    /// The level number shows near the top of the menu, at y 4.2.
    /// </summary>
    static void Level(GameObject p) { Build.Text("textLevel", p, "", 0, 4.2f); }

    static void Sound(GameObject p)
    {
        // Each off button carries a red-line sprite 0.05 in front of it, as its own child.
        Build.Sprite("bb_redline", B("b_sound_off", p, -1.2f, 1.5f), 0, 0, -0.05f);
        Build.Sprite("bb_redline", B("b_music_off", p, 1.2f, 1.5f), 0, 0, -0.05f);
    }

    /// <summary>
    /// Stars sit at x -1.5, 0 and 1.5. The middle one is raised to 3.2, the other two are at 3.
    /// </summary>
    static void Stars(GameObject p, AnimationClip clip)
    {
        for (int i = 1; i <= 3; i++)
        {
            GameObject star = Build.Sprite("star" + i, p, i * 1.5f - 3, i == 2 ? 3.2f : 3);
            if (clip != null) Build.Clips(star, clip);
        }
    }

    // pivot_task_{N}_{i}: where task i of a round with N tasks shows (up to 4 tasks)
    static void Tasks(GameObject p, float y, bool count)
    {
        // n runs from 1 to 4 and i from 0 to n - 1, giving 1 + 2 + 3 + 4 = 10 pivots. For n = 3
        // the x positions are -1.4, 0 and 1.4; for n = 4 they are -2.1, -0.7, 0.7 and 2.1.
        for (int n = 1; n <= 4; n++)
            for (int i = 0; i < n; i++)
            {
                GameObject pivot = Build.Obj("pivot_task_" + n + "_" + i, p, (i - (n - 1) / 2f) * 1.4f, y);
                // The count holder hangs 0.8 below its task pivot.
                if (count) Build.Obj("pivot_task_count", pivot, 0, -0.8f);
            }
    }

    static void Portrait(GameObject p)
    {
        // The portrait mesh sits 0.05 in front and the default sprite 0.1 in front, so the default
        // covers the mesh.
        Build.Add<MeshRenderer>(Build.Obj("portrait", p, 0, 0, -0.05f));
        Build.Sprite("portrait_default", p, 0, 0, -0.1f);
    }

    // the lists of friends: the list's own camera, the rows' pivot, close, select all and send
    static void List(GameObject p, bool scrolls)
    {
        // Only scrolling lists get the 6 x 6 collider on the menu root. Build.Add would reuse a
        // BoxCollider already there.
        if (scrolls) Build.Add<BoxCollider>(p, c => c.size = new Vector3(6, 6, 0.2f));
        Build.Obj("CameraList", p); Build.Obj("rows_pivot", p); Close(p);
        // Select-all and send share y -3.6 at x -1.2 and 1.2. Select-all carries its checkbox
        // sprite as a child.
        Build.Sprite("b_checkbox_on", B("b_select_all", p, -1.2f, -3.6f), 0, 0, -0.05f);
        B("b_send", p, 1.2f, -3.6f);
    }

    /// <summary>
    /// Top lists are made without Menu, so they get no tag and no MenuWindow animation list.
    /// </summary>
    static GameObject TopList(string name, bool on, GameObject row, GameObject rowInvite, Action<GameObject> buttons)
    {
        return Build.Prefab(name, p =>
        {
            Build.Add<SpriteRenderer>(p, s => s.sprite = new Sprite(name));
            // listOn and the two row prefabs are set in one callback. buttons(p) then adds the
            // variant's buttons.
            Build.Add<FBMenuTopList>(p, t => { t.listOn = on; t.friendTopRow = row; t.friendTopRowInvite = rowInvite; });
            buttons(p);
        });
    }

    // a row of a list: a button with the friend's portrait and name
    static GameObject Row<T>(string name, Action<GameObject> build) where T : MonoBehaviour
    {
        // Every row has a 1.8 x 1.6 collider, its T script, a portrait mesh and a name text 0.5
        // below. The row's own build callback runs after these.
        return Build.Prefab(name, p =>
        {
            Build.Add<BoxCollider>(p, c => c.size = new Vector3(1.8f, 1.6f, 0.2f));
            Build.Add<T>(p);
            Build.Add<MeshRenderer>(Build.Obj("portrait", p, 0, 0, -0.05f));
            Build.Text("name", p, "", 0, -0.5f);
            build(p);
        });
    }
}
