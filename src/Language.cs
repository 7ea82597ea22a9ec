/*
 * Holds the game's UI strings in public static fields, fills them with English or French text when
 * ChangeLanguage runs, and hands one out by key. A caller passes a key to ChangeText, whose switch
 * copies the matching field into the static text slot. getChangedText does the same and returns
 * that slot, and Localize reads it after its event fires. Because every field is static, switching
 * language through any instance changes what all later lookups return. Until ChangeLanguage has
 * run, the fields hold null.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Its methods touch only static state, so several Language components in a scene share one set of
/// strings and one text slot, and any of them can switch the language for all.
/// </summary>
public class Language : MonoBehaviour
{
	/// <summary>
	/// Single output slot, written by ChangeText at the end of every call and read by
	/// getChangedText and Localize.Translate. Each lookup overwrites it, so read it right after the
	/// lookup. Localize may also reassign it to its upper-case form.
	/// </summary>
	public static string text;
	//MENU
	public static string new_game;
	/// <summary>
	/// Menu labels. Within this class only English and French assign these fields, so each stays
	/// null until ChangeLanguage(0) or ChangeLanguage(1) has run.
	/// </summary>
	public static string continue_game;
	public static string menu;
	public static string game;
	public static string statistics;
	public static string settings;
	public static string rules;
	public static string rate;
	public static string solo;
	public static string multi;
    //STATISTICS
    public static string games_played;
	public static string games_won;
	public static string percentage_win;
	public static string rounds_played;
	public static string points_scored;
	public static string points_scored_opposing;
	public static string average_points_scored_round;
	public static string average_points_scored_round_opposing;
	public static string average_points_difference;
	public static string reset_statistics;
	public static string total_time_played;
	public static string win_streak;
	/// <summary>
	/// Declared with the statistics labels, while English and French assign it among the game
	/// strings; each assignment is independent, so the position makes no difference.
	/// </summary>
	public static string number_players;
    //GAME
	public static string players;
	/// <summary>
	/// In-game labels and prompts. turn_to_play holds an XX token that no method in this class
	/// substitutes, so its lookup returns the sentence with XX still in it.
	/// </summary>
	public static string player;
	public static string pass_play;
	public static string lets_go;
	public static string turn_to_play;
	public static string click_continue;
	public static string round;
	public static string draw;
	public static string discard;
	public static string meld;
	public static string home;
	public static string rate_us;
	public static string like_last_round;
	public static string review;
	public static string later;
	public static string never_ask;
    //SCORE
    public static string score;
	public static string result;
	public static string hand;
	public static string points;
	public static string total;
	public static string victory;
	public static string defeat;
	public static string congrats;
	public static string see_score;
	public static string share;
	//RULES
	public static string rummy;
    //RULES
    //Calculation
    public static string points_calculation;
	public static string general;
	/// <summary>
	/// Rule screen labels end with a colon. Their explanations, sequence_for_fist_meld,
	/// joker_same_value and the fields ending in _hint, are full sentences stored in separate
	/// fields.
	/// </summary>
	public static string points_per_game;
	public static string combo_first_meld;
	/// <summary>
	/// The key is sequence_for_fist_meld exactly as spelled here; any other spelling matches no
	/// case and returns an empty string.
	/// </summary>
	public static string sequence_for_fist_meld;
	public static string cards_dealt;
	public static string turns_before_meld;
	public static string points_required_first_meld;
	public static string max_joker_combo;
	public static string joker_counts_zero;
	public static string joker_same_value;
    public static string meld_card_discard;
    public static string meld_card_discard_hint;
    public static string joker_meld_other_combo;
    public static string joker_meld_other_combo_hint;
    //Settings
    public static string ai_level;
    public static string beginner;
    public static string normal;
    public static string advanced;
    public static string player_names;
    public static string double_gin;
    public static string double_gin_hint;
    public static string no_meld_score;
    public static string no_meld_score_hint;
    public static string negative_points_winner;
    //ERROR
    public static string picked_joker_first;
	public static string invalid_combo;
	public static string joker_no_first_meld;
	public static string already_drew_card;
	public static string play_card_discard_first;
	public static string first_meld_sequence;
	public static string back;
	public static string modes;
	public static string north;
	public static string south;
	public static string northeast;
	public static string east;
	public static string pointsPerRound;
	public static string sequence;
	public static string numberOfCardPerPlayer;
	public static string numberOfJokers;
	public static string numberOfTurnBeforeMelding;
	public static string numberOfPointsForTheFirstMeld;
	public static string maximumOneJokerPerCombination;
	public static string jokersCountAsZero;
	public static string doublePoints;
	public static string playersWhoHaventMelded;
	public static string meldFromDiscard;
	/// <summary>
	/// Holds the literal token (xy), parentheses included, as does meldAmount. Nothing in this
	/// class replaces it, so in English the lookup returns "You have to wait (xy) turn(s) before
	/// you can meld." unchanged.
	/// </summary>
	public static string waitTurns;
	public static string meldAmount;
	public static string oneJoker;
	public static string changeOptions;
	public static string yes;
	public static string no;
	public static string noJoker;
	public static string hasWon;
	public static string rateMessage;
	public static string removeads;
	public static string restoreads;
	public static string restart;
	public static string quit;
	/// <summary>
	/// Reached only through the all-lower-case key havewon. ChangeText("haveWon") matches no case,
	/// since string switch matching is case-sensitive.
	/// </summary>
	public static string haveWon;
	public static string remove1hour;
    public static string unlockallfeatures;
    public static string removeallads;
    public static string unlimitedgames;
	public static string startfree;

	static Dictionary<string, int> dc;

	/// <summary>
	/// Maps 0 to English and 1 to French. Any other value matches no case and leaves every field as
	/// it was, whether filled earlier or still null. Calling it again just overwrites the fields
	/// with the other language's text. It does not touch text, so a string already looked up stays
	/// there until the next ChangeText.
	/// </summary>
	public void ChangeLanguage(int i) {
		switch (i) {
			case 0:
				English ();
				break;
			case 1:
				French ();
				break;
		}
	}

	/// <summary>
	/// Runs ChangeText and returns the static slot it just wrote. After ChangeLanguage(1),
	/// getChangedText("back") goes through the back case, sets text to "RETOUR" and returns it;
	/// after ChangeLanguage(0) the same call returns "BACK".
	/// </summary>
	public string getChangedText(string txt){
		ChangeText (txt);
		return text;
	}

	/// <summary>
	/// Looks the key up with a switch on the string, which compares it ordinally and
	/// case-sensitively, and stores the field's current value in text. Keys equal the field names
	/// except turnsToWait, which reads waitTurns, and havewon, which reads haveWon. A key with no
	/// case leaves str at string.Empty, so text becomes empty instead of keeping the previous
	/// result.
	/// </summary>
	public void ChangeText(string txt) {
		// Default for keys with no case. A null key also ends here, since a switch on a null
		// string matches no case label and throws nothing.
		string str = string.Empty;
		switch (txt) {
		// Each case reads its field at call time, so the result reflects the most recent
		// ChangeLanguage call, not the language active when the UI element first appeared.
		case "new_game":
			str = new_game;
			break;
		case "continue_game":
			str = continue_game;
			break;
		case "menu":
			str = menu;
			break;
		case "game":
			str = game;
			break;
		case "statistics":
			str = statistics;
			break;
		case "settings":
			str = settings;
			break;
		case "rules":
			str = rules;
			break;
		case "rate":
			str = rate;
			break;
		case "solo":
			str = solo;
			break;
		case "multi":
			str = multi;
			break;
		// Adding a string takes three edits that must agree: a static field, an assignment in both
		// English and French, and a case here with the key spelled exactly. Missing the case makes
		// the key return an empty string, and missing an assignment makes it return null.
		case "games_played":
			str = games_played;
			break;
		case "games_won":
			str = games_won;
			break;
		case "percentage_win":
			str = percentage_win;
			break;
		case "rounds_played":
			str = rounds_played;
			break;
		case "points_scored":
			str = points_scored;
			break;
		case "points_scored_opposing":
			str = points_scored_opposing;
			break;
		case "average_points_scored_round":
			str = average_points_scored_round;
			break;
		case "average_points_scored_round_opposing":
			str = average_points_scored_round_opposing;
			break;
		case "average_points_difference":
			str = average_points_difference;
			break;
		case "reset_statistics":
			str = reset_statistics;
			break;
		case "total_time_played":
			str = total_time_played;
			break;
		case "win_streak":
			str = win_streak;
			break;
		case "number_players":
			str = number_players;
			break;
		case "players":
			str = players;
			break;
		case "player":
			str = player;
			break;
		case "pass_play":
			str = pass_play;
			break;
		case "lets_go":
			str = lets_go;
			break;
		case "turn_to_play":
			str = turn_to_play;
			break;
		case "click_continue":
			str = click_continue;
			break;
		case "round":
			str = round;
			break;
		case "draw":
			str = draw;
			break;
		case "discard":
			str = discard;
			break;
		case "meld":
			str = meld;
			break;
		case "home":
			str = home;
			break;
		case "rate_us":
			str = rate_us;
			break;
		case "like_last_round":
			str = like_last_round;
			break;
		case "review":
			str = review;
			break;
		case "later":
			str = later;
			break;
		case "never_ask":
			str = never_ask;
			break;
		case "score":
			str = score;
			break;
		case "result":
			str = result;
			break;
		case "hand":
			str = hand;
			break;
		case "points":
			str = points;
			break;
		case "total":
			str = total;
			break;
		case "victory":
			str = victory;
			break;
		case "defeat":
			str = defeat;
			break;
		case "congrats":
			str = congrats;
			break;
		case "see_score":
			str = see_score;
			break;
		case "share":
			str = share;
			break;
		case "rummy":
			str = rummy;
			break;
		case "points_calculation":
			str = points_calculation;
			break;
		case "general":
			str = general;
			break;
		case "points_per_game":
			str = points_per_game;
			break;
		case "combo_first_meld":
			str = combo_first_meld;
			break;
		case "sequence_for_fist_meld":
			str = sequence_for_fist_meld;
			break;
		case "cards_dealt":
			str = cards_dealt;
			break;
		case "turns_before_meld":
			str = turns_before_meld;
			break;
		case "points_required_first_meld":
			str = points_required_first_meld;
			break;
		case "max_joker_combo":
			str = max_joker_combo;
			break;
		case "joker_counts_zero":
			str = joker_counts_zero;
			break;
		case "joker_same_value":
			str = joker_same_value;
			break;
            // Each hint key is its option key plus _hint, so meld_card_discard and
            // meld_card_discard_hint are two independent lookups returning the short label and the
            // long explanation.
            case "meld_card_discard":
                str = meld_card_discard;
                break;
            case "meld_card_discard_hint":
                str = meld_card_discard_hint;
                break;
            case "joker_meld_other_combo":
                    str = joker_meld_other_combo;
                    break;
            case "joker_meld_other_combo_hint":
                str = joker_meld_other_combo_hint;
                break;
            // Settings keys; each returns the text exactly as stored, with its trailing colon
            // where the field has one.
            case "ai_level":
                    str = ai_level;
                    break;
            case "beginner":
                str = beginner;
                break;
            case "normal":
                str = normal;
                break;
            case "advanced":
                str = advanced;
                break;
            case "player_names":
                str = player_names;
                break;
            case "double_gin":
                str = double_gin;
                break;
            case "double_gin_hint":
                str = double_gin_hint;
                break;
            case "no_meld_score":
                str = no_meld_score;
                break;
            case "no_meld_score_hint":
                str = no_meld_score_hint;
                break;
            case "negative_points_winner":
                str = negative_points_winner;
                break;
            // Error message keys. Their values are full sentences, and when a Localize component
            // with uppercase set requests one, the whole sentence is upper-cased in the shared
            // text slot.
            case "picked_joker_first":
			str = picked_joker_first;
			break;
		case "invalid_combo":
			str = invalid_combo;
			break;
		case "joker_no_first_meld":
			str = joker_no_first_meld;
			break;
		case "already_drew_card":
			str = already_drew_card;
			break;
		case "play_card_discard_first":
			str = play_card_discard_first;
			break;
		case "first_meld_sequence":
			str = first_meld_sequence;
			break;
		case "back":
			str = back;
			break;
		case "modes":
			str = modes;
			break;
		case "north":
			str = north;
			break;
		case "south":
			str = south;
			break;
		case "northeast":
			str = northeast;
			break;
		case "east":
			str = east;
			break;
		// From here keys use camelCase like their fields, unlike the snake_case keys above.
		// numberOfJokers is a valid key, while number_of_jokers matches nothing and returns an
		// empty string.
		case "pointsPerRound":
			str = pointsPerRound;
			break;
		case "sequence":
			str = sequence;
			break;
		case "numberOfCardPerPlayer":
			str = numberOfCardPerPlayer;
			break;
		case "numberOfJokers":
			str = numberOfJokers;
			break;
		case "numberOfTurnBeforeMelding":
			str = numberOfTurnBeforeMelding;
			break;
		case "numberOfPointsForTheFirstMeld":
			str = numberOfPointsForTheFirstMeld;
			break;
		case "maximumOneJokerPerCombination":
			str = maximumOneJokerPerCombination;
			break;
		case "jokersCountAsZero":
			str = jokersCountAsZero;
			break;
		case "doublePoints":
			str = doublePoints;
			break;
		case "playersWhoHaventMelded":
			str = playersWhoHaventMelded;
			break;
		case "meldFromDiscard":
			str = meldFromDiscard;
			break;
		// The key differs from the field name. Only turnsToWait reaches waitTurns, so a lookup
		// with waitTurns falls through and leaves text empty.
		case "turnsToWait":
			str = waitTurns;
			break;
		case "meldAmount":
			str = meldAmount;
			break;
		case "oneJoker":
			str = oneJoker;
			break;
		case "changeOptions":
			str = changeOptions;
			break;
		case "yes":
			str = yes;
			break;
		case "no":
			str = no;
			break;
		case "noJoker":
			str = noJoker;
			break;
		case "hasWon":
			str = hasWon;
			break;
		case "rateMessage":
			str = rateMessage;
			break;
		// Purchase labels. removeads and restoreads differ by a few letters, and a mistyped key
		// returns an empty text rather than the neighbouring label.
		case "removeads":
			str = removeads;
			break;
		case "restoreads":
			str = restoreads;
			break;
		case "restart":
			str = restart;
			break;
		case "quit":
			str = quit;
			break;
		// With either language loaded this returns the same have Won text, since English and
		// French assign that identical value.
		case "havewon":
			str = haveWon;
			break;
		case "remove1hour":
			str = remove1hour;
			break;
        case "startfree":
            str = startfree;
            break;
		case "unlockallfeatures":
			str = unlockallfeatures;
			break;
		case "removeallads":
			str = removeallads;
			break;
		case "unlimitedgames":
			str = unlimitedgames;
			break;
		}
		// Written once after the switch, on every path, so the previous lookup never carries into
		// the next. With English loaded, ChangeText("rules") sets text to "Rules"; a following
		// ChangeText("unknown") sets it to an empty string rather than leaving "Rules".
		text = str;
	}

	/// <summary>
	/// Writes the English text into the shared static fields. It neither reads nor resets text, so
	/// a string looked up before the switch stays in text, in the old language, until the next
	/// ChangeText.
	/// </summary>
	void English (){
		//MENU
		new_game = "New Game";
		continue_game = "Continue";
		menu = "Menu";
		game = "Game";
		statistics = "Statistics";
		settings = "Settings";
		rules = "Rules";
		rate = "Rate the App!";
		solo = "Solo";
		multi = "Multi";
		//STATISTICS
		games_played = "Number of games played";
		games_won = "Number of games won";
		percentage_win = "Percentage of wins";
		rounds_played = "Number of rounds played";
		points_scored = "Total of points scored";
		points_scored_opposing = "Total of points scored by the opposing team";
		average_points_scored_round = "Average of points scored by round";
		average_points_scored_round_opposing = "Average of points scored by the opposing team";
		average_points_difference = "Average difference of points";
		reset_statistics = "Reset statistics";
		total_time_played = "Total amount of time in game";
		win_streak = "Win streak";
		//GAME
		number_players = "Number of players";
		players = "players";
		player = "Player";
		pass_play = "Pass&Play";
		lets_go = "Let's go!";
		// XX stays literal in the value; it comes right after the first word here but sits
		// elsewhere in the French sentence.
		turn_to_play = "It's XX's turn to play";
		click_continue = "Click to continue";
		round = "Round";
		draw = "Draw";
		discard = "Discard";
		meld = "Meld";
		home = "Home";
		rate_us = "Rate us!";
		like_last_round = "Did you like the last round? Then let us know!";
		review = "Leave a review";
		later = "Later";
		never_ask = "Never ask me again";
		//SCORE
		score = "Scores";
		result = "Result";
		hand = "Hand";
		points = "Points";
		total = "Total";
		victory = "Victory";
		defeat = "Defeat";
		congrats = "Congrats! You won with a total score of:";
		see_score = "See Scores";
		share = "Share";
		//RULES
		rummy = "Rummy";
        //RULES
        //Calculation
        points_calculation = "Scoring";
		general = "General";
		points_per_game = "Number of points per game:";
		combo_first_meld = "Sequence combo required for the first meld:";
		sequence_for_fist_meld = "When that option is on, a player has to choose a sequence combo for the first meld. Otherwise, a player is free to choose any other combo.";
		cards_dealt = "Number of cards dealt to each player:";
		turns_before_meld = "Number of turns before you can meld:";
		points_required_first_meld = "Number of points required for the first meld:";
		max_joker_combo = "Maximum 1 Joker per combo:";
		joker_counts_zero = "Jokers count as zero:";
		joker_same_value = "When that option is on, a joker that is used as a part of the combination doesn't count for any points. Otherwise, it has the same value as the card it replaces.";
		meld_card_discard = "You have to meld a card taken from the discard pile:";
		meld_card_discard_hint = "When that option is on and when a player takes a card from the discard pile, (s)he has to meld it during the same turn. Otherwise, the player can keep it and play it later.";
		joker_meld_other_combo = "You have to meld a Joker taken from somebody else's combo:";
		joker_meld_other_combo_hint = "When that option is on and when a player takes a joker from a combo replacing it with another card, (s)he has to play it during that same turn. Otherwise, the player can keep it and play it later.";
        //Settings
        ai_level = "AI intelligence level:";
        beginner = "Beginner";
        normal = "Normal";
        advanced = "Advanced";
        player_names = "Player's names:";
        double_gin = "Double the points when a player scores Gin:";
        double_gin_hint = "When that option is on and when a player scores a Gin Rummy, the points scored by other players double.";
        no_meld_score = "Players who haven't melded any cards score 100 pts:";
        // ChangeText returns this long hint whole. Localize replaces XR only in its prefix and
        // suffix, so no line break is added inside this text.
        no_meld_score_hint = "When that option is on, all the players who haven't melded any cards score 100 points, and those who have melded something, score the number of points corresponding to the value of the remaining cards. Otherwise, all the players score the number of points corresponding to the value of the remaining cards.";
        negative_points_winner = "Number of negative points scored by the deal winner:";
        //ERROR
        picked_joker_first = "You have to play the picked up Joker first.";
		invalid_combo = "The selected cards don't make for a valid combo.";
		joker_no_first_meld = "You can't play the Joker for the first meld.";
		already_drew_card = "You already drew a card.";
		play_card_discard_first = "You have to play the card drawn from the discard pile first.";
		first_meld_sequence = "Your first meld must contain a sequence.";
		// Already upper-case in the stored text, so these labels appear in capitals without the
		// uppercase flag on Localize.
		back = "BACK";
		modes = "GAME MODES";
		north = "North";
		south = "South";
		northeast = "North East";
		east = "East";
		pointsPerRound = "Number of points per game.";
		sequence = "Sequence required for the first meld.";
		numberOfCardPerPlayer = "Number of cards dealt to each player.";
		numberOfJokers = "Number of jokers.";
		numberOfTurnBeforeMelding = "Number of turns before you can meld.";
		numberOfPointsForTheFirstMeld = "Number of points to score for the first meld.";
		maximumOneJokerPerCombination = "Maximum one joker allowed per combination.";
		jokersCountAsZero = "Jokers count as zero.";
		doublePoints = "Double the points when a player goes gin.";
		playersWhoHaventMelded = "Players who haven't melded any cards score 100 pts.";
		meldFromDiscard = "You need to meld a card taken from the discard pile.";
		// The (xy) token is part of the stored text, and ChangeText returns it unchanged under the
		// key turnsToWait.
		waitTurns = "You have to wait (xy) turn(s) before you can meld.";
		meldAmount = "You need to meld at least (xy) points for the first meld.";
		oneJoker = "Only one joker is allowed per combination.";
		changeOptions = "Changing some of the options will remove the saved games";
		yes = "Yes";
		no = "No";
		noJoker = "No jokers are allowed in the first meld.";
		// Starts with a space, so appending it straight after a name gives, for example, "Player 1
		// has won!" without the caller adding a separator.
		hasWon = " has won!";
		rateMessage = "I had a lot of fun in this game! Check it out here: http://www.cardstudio.example/rummy-ios or http://www.cardstudio.example/rummy-android";
		removeads = "Remove ADS";
		restoreads = "Restore purchases";
		restart = "Restart";
		quit = "Are you sure you want to quit?";
		haveWon = "have Won";
		remove1hour = "DISABLE ADS FOR 1 HOUR";
		startfree= "START";
		unlockallfeatures = "Unlock all features";
		removeallads = "Remove all ads";
		unlimitedgames = "Unlimited games";
	}

	/// <summary>
	/// Writes French text into the same static fields English uses. Because both write shared
	/// statics, whichever ran last decides what every later lookup returns, and strings held by
	/// callers keep the older language until looked up again.
	/// </summary>
	void French (){
        //MENU
        new_game = "Nouveau Jeu";
		continue_game = "Continuer";
		menu = "Menu";
		game = "Jeu";
		statistics = "Statistiques";
		settings = "Options";
		rules = "Règles";
		rate = "Laisse nous une note!";
		solo = "Solo";
		multi = "Multi";
		//STATISTICS
		games_played = "Nombre de parties jouées";
		games_won = "Nombre de parties gagnées";
		percentage_win = "Pourcentage de victoire";
		rounds_played = "Nombre de donnes jouées";
		points_scored = "Total de points marqués";
		points_scored_opposing = "Total de points marqués par l'équipe adverse";
		average_points_scored_round = "Moyenne de points marqués par donne";
		average_points_scored_round_opposing = "Moyenne de points marqués par l'équipe adverse";
		average_points_difference = "Différence de points en moyenne";
		reset_statistics = "Réinstaliser les statistiques";
		total_time_played = "Temps total de jeu";
		win_streak = "Série de victoires";
		//GAME
		number_players = "Nombre de joueurs";
		players = "joueurs";
		player = "Joueur";
		pass_play = "Passe&Joue";
		lets_go = "C'est parti!";
		// The XX token comes after "Au tour de", a different position from the English sentence.
		turn_to_play = "Au tour de XX de jouer";
		click_continue = "Cliquer pour continuer";
		round = "Tour";
		draw = "Piocher";
		discard = "Jeter";
		meld = "Poser";
		home = "Home";
		rate_us = "Notez nous!";
		like_last_round = "Vous avez apprécié votre partie? N'hésitez pas à donner votre avis sur le store!";
		review = "D'accord";
		later = "Plus tard";
		never_ask = "Ne plus jamais me demander";
		//SCORE
		score = "Scores";
		result = "Résultat";
		hand = "Cartes en main";
		points = "Points";
		total = "Total";
		victory = "Victoire";
		defeat = "Défaite";
		congrats = "Félicitations tu remportes la partie avec un score de:";
		see_score = "Voir les scores";
		share = "Partage";
		//RULES
		rummy = "Le Rami";
        //RULES
        //Calculation
        points_calculation = "Comptage des points";
		general = "Général";
		points_per_game = "Nombre de points par partie:";
		combo_first_meld = "Tierce requise pour la première pose:";
		sequence_for_fist_meld = "Lorsque cette option est activée, les joueurs sont obligés de poser une tierce lorsqu'ils posent pour la première fois. Sinon, ce n'est pas obligatoire.";
		cards_dealt = "Nombre de cartes distribuées par joueur:";
		turns_before_meld = "Nombre de tours avant de tours avant de pouvoir poser:";
		points_required_first_meld = "Nombre de points requis pour la première pose:";
		max_joker_combo = "Un Joker maximum par combinaison:";
		joker_counts_zero = "Les jokers comptent pour zéro:";
		joker_same_value = "Lorsque cette option est activée, un joker dans une combinaison ne compte pas dans ke nombre de points à faire lors de la première pose. Sinon il prend la valeur de la carte qu'il remplace.";
		meld_card_discard = "Obligation de poser une carte prise dans la défausse:";
		meld_card_discard_hint = "Lorsque cette option est activée et qu'un joueur pioche la dernière carte de la pile de défausse, il doit obligatoirement la jouer pendant son tour de jeu. Sinon il peut la garder pour la jouer plus tard.";
		joker_meld_other_combo = "Obligation de poser un Joker pris dans une combinaison:";
		joker_meld_other_combo_hint = "Lorsque cette option est activée et qu'un joueur récupère un joker en jouant la carte qu'il remplaçait, il doit obligatoirement le jouer pendant son tour de jeu. Sinon il peut le garder pour le jouer plus tard.";
        //Settings
        ai_level = "Niveau de l'IA:";
        beginner = "Débutant";
        normal = "Intermédiaire";
        advanced = "Avancé";
        player_names = "Nom des joueurs:";
        double_gin = "Doubler les points en cas de Rami sec:";
        double_gin_hint = "Lorsque cette option est activée et qu'un joueur réussit un Rami sec, les points marqués par les autres joueurs sont doublés.";
        no_meld_score = "Les joueurs qui n'ont pas posé marquent 100 pts:";
        no_meld_score_hint = "Lorsque cette option est activée, tous les joueurs qui n'ont pas posé pendant la donne marquent 100 points, et ceux qui ont posé marquent la somme des points des cartes qu'il leur reste en main. Sinon, tous les joueurs marquent la somme des points des cartes qu'ils ont en main.";
        negative_points_winner = "Nombre de points négatifs marqués par le vainqueur de la donne:";
        //ERROR
        picked_joker_first = "Vous devez d'abord jouer le Joker que vous avez récupéré.";
		invalid_combo = "Les cartes séléctionnées ne forment pas une combinaison valide.";
		joker_no_first_meld = "Vous ne devez pas utiliser de Joker pour la première pose.";
		already_drew_card = "Vous avez déjà pioché une carte.";
		play_card_discard_first = "Vous devez d'abord poser la carte piochée depuis la défausse.";
		first_meld_sequence = "Vous devez poser une tierce lors de la première pose.";
		back = "RETOUR";
		modes = "MODES DE JEU";
		north = "Nord";
		south = "Sud";
		northeast = "Nord-Est";
		east = "Est";
		pointsPerRound = "Nombre de points par partie.";
		sequence = "Tierce nécessaire pour la première combinaison.";
		numberOfCardPerPlayer = "Nombre de cartes distribuées à chaque joueur.";
		numberOfJokers = "Nombre de joker.";
		numberOfTurnBeforeMelding = "Nombre de tours avant de pouvoir faire des combinaisons.";
		numberOfPointsForTheFirstMeld = "Nombre de points à atteindre lors de la première pose.";
		maximumOneJokerPerCombination = "Maximum d’un joker par combinaison.";
		jokersCountAsZero = "Les jokers valent zéro points.";
		doublePoints = "Double les points quand un joueur posent toutes ses cartes d’un coup.";
		playersWhoHaventMelded = "Les joueurs qui n’ont posés aucune carte marquent 100 points.";
		meldFromDiscard = "Tu dois faire une combinaison avec une carte provenant de la défausse.";
		// Keeps the literal (xy) token of the English text, returned unchanged by ChangeText.
		waitTurns = "Tu dois attendre (xy) tours avant de pouvoir poser une combinaison.";
		meldAmount = "Tu dois combiner au moins (xy) points pour la première combinaison.";
		oneJoker = "Seulement un joker est autorisé par combinaison.";
		changeOptions = "Modifier les options supprimera vos parties actuellement sauvegardées";
		yes = "Oui";
		no = "Non";
		noJoker = "Jokers non autorisés dans la première pose (tierce franche)";
		// Leading space as in English, so it appends directly after a name.
		hasWon = " est a gagné";
		rateMessage = "Il est trop bien ce jeu! Découvre le dès maintenant: http://www.cardstudio.example/rummy-ios ou http://www.cardstudio.example/rummy-android";
		removeads = "Supprimer les publicités";
		restoreads = "Restaurer les achats";
		restart = "Recommencer";
		quit = "Etes-vous sûr(e) de vouloir quitter ?";
		haveWon = "have Won";
		remove1hour = "ENLEVER LES PUBS POUR 1 HEURE";
		startfree= "COMMENCER";
		unlockallfeatures = "Débloquer TOUTES les Fonctionnalités";
		removeallads = "Supprimer TOUTES les PUBS";
		unlimitedgames = "Jeux ILLIMITÉ en tant qu’abonnés";
	}


}
